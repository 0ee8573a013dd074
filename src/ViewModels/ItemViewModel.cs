using President.Models;
using President.Models.Defs;

namespace President.ViewModels
{
	/// <summary>
	/// An item in a list: the item, how many the user has, and what selling them brings
	/// (OnMinus and OnPlus choose how many are sold).
	/// </summary>
	public class ItemViewModel : ContentViewModel
	{
		public Command OnMinus;
		public Command OnPlus;

		public ItemViewModel(ViewModel parent, ItemModel item) : base(parent)
		{
			model = item;
			OnMinus = () => { sellCount -= 1; };
			OnPlus = () => { sellCount += 1; };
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
