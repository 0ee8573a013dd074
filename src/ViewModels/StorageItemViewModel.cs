using System;
using President.Models;

namespace President.ViewModels
{
	/// <summary>
	/// An item in the depot, which may be used from there (OnUse raises OnUseItem).
	/// </summary>
	public class StorageItemViewModel : ItemViewModel
	{
		public event Action<ItemModel> OnUseItem = (item) => { };

		public StorageItemViewModel(ViewModel parent, ItemModel item) : base(parent, item)
		{
		}

		public ItemModel item { get { return model; } }

		public void OnUse()
		{
			OnUseItem(model);
		}
	}
}
