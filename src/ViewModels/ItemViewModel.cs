using President.Models;
using President.Models.Defs;

namespace President.ViewModels
{
	/// <summary>
	/// An item in a list: the item, how many the user has, and what selling them brings.
	/// </summary>
	public class ItemViewModel : ContentViewModel
	{
		public ItemViewModel(ViewModel parent, ItemModel item) : base(parent)
		{
			model = item;
		}

		public ItemModel model { get; protected set; }

		public ItemDef def { get { return model.item; } }

		public override string name { get { return model.item.name; } }
		public override SpriteRepresentation image { get { return model.item.icon; } }
		public override string description { get { return model.item.description; } }
		public override int num { get { return model.count; } }
		public override int sellPrice { get { return model.item.saleCoin * sellCount; } }
	}
}
