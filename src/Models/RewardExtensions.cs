/*
 * Helpers over Reward: one tells whether an item reward is a metal bar, one scales a reward by an
 * integer, and one merges a list into one reward per kind. mergeReward sums base values, not
 * level-scaled amounts. Coins are summed in long, and buildings and items are grouped per def id.
 * It emits coins, gold, battle points, then buildings, then items, leaving out zero totals.
 * Rewards of any other type are dropped, and the coefficient of inputs is not carried into
 * results.
 */
using System.Collections.Generic;
using President.Models.Defs;

namespace President.Models
{
	/// <summary>
	/// Reward クラスに対する拡張メソッド
	/// </summary>
	public static class RewardExtensions
	{
		#region static メソッド

		/// <summary>
		/// 金属インゴットか判定する
		/// </summary>
		/// <returns>金属インゴットだったらtrue</returns>
		/// <param name="reward">Reward.</param>
		public static bool IsMetalBar( this Reward reward )
		{
			// Any reward that is not an ItemReward gives false without being inspected further.
			var item = reward as ItemReward;

			if ( item == null ) 
			{
				return false;
			} 
			
			// The decision is delegated to the item's definition.
			return item.item.IsMetalBar();

		}

		/// <summary>
		/// 報酬の掛け算
		/// </summary>
		public static Reward mul( this Reward reward, int value )
		{
			// Builds a new reward holding the multiplied value and the same item or building, and leaves the input
			// unchanged. Types not listed here, such as staff and picture, give null. Example:
			// coin 1500 × 3 gives 4500, computed in long.
			if( reward is CoinReward )
			{
				var ret = new CoinReward();
				
				ret.value = ( XorLong )( ( long )( ( CoinReward )reward ).value * value );
				
				return ret;
			}
			else if( reward is GoldReward )
			{
				var ret = new GoldReward();
				
				// Gold is multiplied in int. Like every branch, the new reward's coefficient stays
				// at 0.
				ret.value = ( XorInt )( ( int )( ( GoldReward )reward ).value * value );
				
				return ret;
			}
			else if( reward is BattlePointReward )
			{
				var ret = new BattlePointReward();
				
				ret.value = ( XorInt )( ( int )( ( BattlePointReward )reward ).value * value );
				
				return ret;
			}
			else if( reward is BuildingReward )
			{
				var ret = new BuildingReward();
				
				// The copy goes through the setter, so the new reward refers to the same def by
				// id.
				ret.building = ( ( BuildingReward )reward ).building;
				ret.value = ( XorInt )( ( int )( ( BuildingReward )reward ).value * value );
				
				return ret;
			}
			else if( reward is ItemReward )
			{
				var ret = new ItemReward();
				
				ret.item = ( ( ItemReward )reward ).item;
				ret.value = ( XorInt )( ( int )( ( ItemReward )reward ).value * value );
				
				return ret;
			}
			
			return null;
		}

		/// <summary>
		/// 同じ報酬をまとめる
		/// </summary>
		public static List< Reward > mergeReward( this List< Reward > allReward )
		{
			var retList = new List< Reward >();
			
			// These map a def id to the summed base count for that def.
			var itemFactory		= new Dictionary< int, int >();
			var buildingFactory	= new Dictionary< int, int >();
			
			long	coinAmount		= 0;
			int		goldAmount		= 0;
			int		battlePointAmount	= 0;
			
			// すべての報酬を種類ごとに合計する。コインは桁あふれを避けるため long で集計する
			foreach( var reward in allReward )
			{
				if( reward is CoinReward )
				{
					var director = ( CoinReward )reward;
					// The base value is summed. For example, coins of 1000 and 2500 merge into one
					// coin reward of 3500.
					coinAmount += ( long )director.value;
				}
				else if( reward is GoldReward )
				{
					var director = ( GoldReward )reward;
					goldAmount += ( int )director.value;
				}
				else if( reward is BattlePointReward )
				{
					var director = ( BattlePointReward )reward;
					battlePointAmount	+= ( int )director.value;
				}
				else if( reward is BuildingReward )
				{
					var director = ( BuildingReward )reward;
					
					// 既に登録済み
					if( buildingFactory.ContainsKey( director.building.id ) )
					{
						// Example: building id 4 with values 1 and 2 becomes a single entry 4 → 3.
						buildingFactory[ director.building.id ] += ( int )director.value;
					}
					else
					{
						buildingFactory.Add( director.building.id, ( int )director.value );
					}
				}
				else if( reward is ItemReward )
				{
					var director = ( ItemReward )reward;
					
					// 既に登録済み
					if( itemFactory.ContainsKey( director.item.id ) )
					{
						// Example: item id 7 with values 2 and 3 merges into one ItemReward of 5.
						itemFactory[ director.item.id ] += ( int )director.value;
					}
					else
					{
						itemFactory.Add( director.item.id, ( int )director.value );
					}
				}
			}
			
			// Only a non-zero total is emitted, so inputs that sum to 0 produce no coin reward.
			if( coinAmount != 0 ) 
			{
				retList.Add( new CoinReward(){
					value = coinAmount
				} );
			}
			
			if( goldAmount != 0 ) 
			{
				retList.Add( new GoldReward(){
					value = goldAmount
				} );
			}
			
			if( battlePointAmount != 0 ) 
			{
				retList.Add( new BattlePointReward(){
					value = battlePointAmount
				} );
			}
			
			if( buildingFactory.Count > 0 )
			{
				// ここに来た時には既に総数が登録され終えている
				foreach( var director in buildingFactory )
				{
					// The def is looked up again by id, because only the id was kept while
					// summing.
					retList.Add( new BuildingReward(){
						building = BuildingParameterDef.Get( director.Key ),
						value = director.Value
					} );
				}
			}
			
			if( itemFactory.Count > 0 )
			{
				// ここに来た時には既に総数が登録され終えている
				foreach( var director in itemFactory )
				{
					retList.Add( new ItemReward(){
						item = ItemDef.Get( director.Key ),
						value = director.Value
					} );
				}
			}
			
			
			// Within buildings and items, the order follows dictionary enumeration.
			return retList;
		}
		#endregion
	} // public static class RewardExtensions
} // namespace President.Models
