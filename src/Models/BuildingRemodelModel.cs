/*
 * Tracks one building remodel: the resources delivered toward its def's price, when development
 * started and whether it is completed. Delivery adds coin, gold, point and items to running
 * totals, and isDeliveried compares those totals with remodel.price. isDevelopmentable needs the
 * price covered, no valid developmentAt and no completion. Develop stores developmentAt,
 * remainingTime counts down from remodel.developmentTime, isCompletable turns true once that goes
 * negative, and DevelopComplete sets the completed flag. isRelease requires that the def's prefix
 * remodel, if there is one, is completed in the current session.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using President.Models.Defs;

namespace President.Models
{
	public class BuildingRemodelModel
	{
		[SerializableField("remodelId")]
		protected Def<Models.Defs.BuildingRemodelDef>.Ref	m_remodelId;

		[SerializableField("isCompleted")]
		protected bool	m_isCompleted;

		[SerializableField("deliveredCoin")]
		protected XorLong	m_deliveredCoin;

		[SerializableField("deliveredGold")]
		protected XorLong	m_deliveredGold;

		[SerializableField("deliveredPoint")]
		protected XorLong	m_deliveredPoint;		

		[SerializableField("deliveredItems")]
		protected List<ItemModel>	m_deliveredItems;

		[SerializableField("developmentAt"), Optional]
		protected System.DateTime	m_developmentAt;

		public BuildingRemodelModel()
		{
		}

		/// <summary>
		/// Starts with an empty item list; the parameterless constructor leaves m_deliveredItems
		/// null.
		/// </summary>
		public BuildingRemodelModel( BuildingRemodelDef def )
		{
			m_remodelId			= def.Reference;
			m_deliveredItems	= new List<ItemModel>();
		}

		public	BuildingRemodelDef	remodel
		{
			get{ return m_remodelId.Value; }
		}

		public bool	isCompleted
		{
			get{ return m_isCompleted; }
		}

		public long	deliveredCoin
		{
			get{ return m_deliveredCoin; }
		}

		public long deliveredGold
		{
			get{ return m_deliveredGold; }
		}

		public long deliveredPoint
		{
			get{ return m_deliveredPoint; }
		}

		public List<ItemModel> deliveredItems
		{
			get{ return m_deliveredItems; }
		}

		public System.DateTime developmentAt
		{
			get{ return m_developmentAt; }
		}

		public void Delivery( PriceModel price )
		{
			// Only positive amounts are added, so a zero or negative price part never lowers a
			// total.
			if( price.coin > 0 ) { m_deliveredCoin += price.coin;	}
			if( price.gold > 0 ) { m_deliveredGold += price.gold;}

			if( price.point > 0 ) { m_deliveredPoint += price.point; }

			if( !price.items.IsNullOrEmpty() )
			{
				foreach( var item in price.items )
				{
					ItemModel addedItem = null;
					// Items are merged by item id. Delivering 3 and then 2 of the same id leaves
					// one entry with a count of 5 rather than two entries.
					if( deliveredItems.Any( x => x.item.id == item.item.id ) )
					{						
						addedItem = deliveredItems.FirstOrDefault( x => x.item.id == item.item.id );
						addedItem.Count += item.Count;
					}
					else
					{
						addedItem = new ItemModel( item.item, item.count );
						m_deliveredItems.Add( addedItem );
					}
				}
			}
		}

		public void Develop( DateTime time )
		{
			m_developmentAt = time;
		}

		public void DevelopComplete()
		{
			m_isCompleted = true;
		}

		/// <summary>
		/// Overwrites the start time, so an earlier resetTime shortens remainingTime by the same
		/// amount.
		/// </summary>
		public void DevelopBoost( System.DateTime resetTime )
		{
			m_developmentAt = resetTime;
		}

		public bool isRelease
		{
			get
			{
				// A remodel without a prefix is always released. Otherwise the prefix remodel must
				// exist in Session.current.remodels and be completed.
				if( remodel.prefix == null )
				{
					return true;
				}

				BuildingRemodelModel model = Session.current.remodels.Get( remodel.prefix );
				return model != null && model.isCompleted;
			}
		}

		public bool	isDevelopmentable {
			get{
				if( isCompleted ) { return false; }
				// A valid developmentAt means development has already started, so it cannot be
				// started again.
				if( DateTimeUtil.IsValid( developmentAt ) ) { return false; }

				if( !isDeliveried ) { return false; }

				return true;
			}
		}

		public	bool	isDeliveried
		{
			get{
				// Each price part must be covered by its delivered total. Every required item id
				// also needs a delivered entry with at least the required count, so a price of 2
				// of an item with only 1 delivered returns false.
				if( remodel.price.coin > deliveredCoin ) { return false; }
				if( remodel.price.gold > deliveredGold ) { return false; }
				if( remodel.price.point > deliveredPoint ) { return false; }

				if( !remodel.price.items.IsNullOrEmpty() )
				{
					if( !remodel.price.items.All
					(
						x => deliveredItems.Any( y => ( y.item.id == x.item.id ) && ( x.count <= y.count ) )
					)
					)
					{
						return false;
					}
				}

				return true;
			}
		}

		public bool isdeveloping
		{
			get
			{
				if( isCompleted ) { return false; }
				return DateTimeUtil.IsValid( developmentAt );
			}
		}

		public bool	isCompletable
		{
			get
			{
				if( isCompleted ) { return false; }
				// The test is strictly below zero, so completion is possible only after
				// developmentTime has fully passed.
				return isdeveloping && remainingTime.TotalSeconds < 0;
			}
		}

		public System.TimeSpan	remainingTime
		{
			get
			{
				// When not developing, returns TimeSpan.MaxValue, which keeps isCompletable false.
				// Otherwise, with developmentTime 10 minutes and a start 4 minutes ago, the result
				// is 6 minutes.
				if( !isdeveloping ) { return System.TimeSpan.MaxValue; }
				return remodel.developmentTime - ( TimeProvider.time - developmentAt );
			}
		}
	}
}
