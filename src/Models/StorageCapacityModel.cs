/*
 * Holds two matching sets of four integers, one for buildings and one for items: capacity, cost,
 * extend and max, each mapped to a serialized name. Values arrive through Set with all eight
 * figures, through UpdateStorage copying all eight from another instance, or through the two
 * single-value updaters, which change only a capacity. Nothing checks the values against each
 * other, so a capacity above its max is kept exactly as given.
 */
using System.Collections.Generic;
using UnityEngine;

using Packet = System.Collections.Generic.Dictionary<string, object>;

namespace President.Models
{
	public class StorageCapacityModel
	{
		[SerializableField("building")]											protected XorInt m_buildingCapacity;
		[SerializableField("buildingCost")]										protected XorInt m_buildingCost;
		[SerializableField("buildingExtend")]									protected XorInt m_buildingExtend;
		[SerializableField("buildingMax")]										protected XorInt m_buildingMax;
		[SerializableField("item")]												protected XorInt m_itemCapacity;
		[SerializableField("itemCost")]											protected XorInt m_itemCost;
		[SerializableField("itemExtend")]										protected XorInt m_itemExtend;
		[SerializableField("itemMax")]											protected XorInt m_itemMax;

		public StorageCapacityModel(){}

		public int buildingCapacity{
			get	{
				return m_buildingCapacity ;
			}
		}

		public int buildingCost{
			get	{
				return m_buildingCost ;
			}
		}

		public int buildingExtend{
			get	{
				return m_buildingExtend ;
			}
		}

		public int buildingMax{
			get	{
				return m_buildingMax ;
			}
		}

		/// <summary>
		/// This is the only property with a setter, and it has the same effect as
		/// UpdateStorageItemCapacity.
		/// </summary>
		public int itemCapacity{
			get	{
				return m_itemCapacity ;
			} set {
				m_itemCapacity = value;
			}
		}

		public int itemCost{
			get	{
				return m_itemCost ;
			}
		}

		public int itemExtend{
			get	{
				return m_itemExtend ;
			}
		}

		public int itemMax{
			get	{
				return m_itemMax ;
			}
		}

		public void Set(int buildingCapacity, int buildingCost, int buildingExtend, int buildingMax,
						int itemCapacity, int itemCost, int itemExtend, int itemMax)
		{
			m_buildingCapacity = buildingCapacity ;
			m_buildingCost = buildingCost;
			m_buildingExtend = buildingExtend;
			m_buildingMax = buildingMax;
			m_itemCapacity = itemCapacity;
			m_itemCost = itemCost;
			m_itemExtend = itemExtend;
			m_itemMax = itemMax;
		}

		/// <summary>
		/// All eight values are read through the other instance's properties, so passing null
		/// throws a NullReferenceException before anything is copied.
		/// </summary>
		public void UpdateStorage(StorageCapacityModel updateModel)
		{
			m_buildingCapacity = updateModel.buildingCapacity;
			m_buildingCost = updateModel.buildingCost;
			m_buildingExtend = updateModel.buildingExtend;
			m_buildingMax = updateModel.buildingMax;
			m_itemCapacity = updateModel.itemCapacity;
			m_itemCost = updateModel.itemCost;
			m_itemExtend = updateModel.itemExtend;
			m_itemMax = updateModel.itemMax;
		}

	    /// <summary>
	    /// Only the capacity changes here; cost, extend and max keep their previous values.
	    /// </summary>
	    public void UpdateStorageBuildingCapacity(int count)
	    {
	        m_buildingCapacity = count;
	    }

	    public void UpdateStorageItemCapacity(int count)
	    {
	        m_itemCapacity = count;
	    }
	}
}
