/*
 * Serves a train store item to bound properties, where every flag returns false and the sprite,
 * build time and count hooks return null or empty text. Only the description carries data: it
 * wraps the item definition nested inside the store item's def.
 */
using President.Models;
using President.Models.Defs;

namespace President.ViewModels
{
	public class TrainStoreItemViewModel : StoreItemViewModel
	{
		private StoreItemDef m_def;

		public TrainStoreItemViewModel(UserModel user, StoreItemDef data, Features features) : base(user, data, features) {
			// Kept so description can reach the nested m_def.item.item later.
			m_def = data;
		}

		//--------------------
		// Bound properties
		//--------------------
		public string gridSprite {
			get { return null; }
		}

		public bool hasBuildTime {
			get { return false; }
		}

		// Disable BuildTime
		public string buildTime {
			get { return string.Empty; }
		}

		// Disable
		public string buyableCount {
			get { return string.Empty; }
		}

		public bool isSpecialist {
			get { return false; }
		}

		public bool isApprove {
			get { return false; }
		}

		public bool isProduct
		{
			get { return false; }
		}
		
		public bool isMoney
		{
			get { return false; }
		}

		//--------------------
		// Overrided properties
		//--------------------
		public override ViewModel description {
			// Builds a fresh wrapper on each read.
			get { return new ItemDescriptionViewModel(m_def.item.item); }
		}

		//====================
		// ItemDescriptionViewModel
		//====================
		public class ItemDescriptionViewModel : ViewModel
		{
			private ItemDef m_item;
			public ItemDescriptionViewModel(ItemDef item) {
				m_item = item;
			}

			public int itemType {
				// Fixed to TRAIN without reading m_item; only the description text comes from the
				// wrapped item.
				get { return (int)ItemDef.TYPE.TRAIN; }
			}

			public string description {
				get { return m_item.description; }
			}
		}
	}
}
