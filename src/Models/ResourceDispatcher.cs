/*
 * Distributes a resource from supplier buildings to demander buildings over connected
 * resource-line road nodes by breadth-first search. Dispatch resets per-run state and seeds the
 * queue with resource lines next to or under each supplier. Each reached node is claimed for one
 * SupplierEntry, which serves adjacent demanders while the step still has energy. When two
 * suppliers reach the same node, their entries can combine, pooling supply and reach. Apply must
 * follow Dispatch: it flags demanders as served or not, clears their partial amounts and pushes
 * remaining rates to suppliers.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using UnityEngine;


namespace President.Models {
	public abstract class ResourceDispatcher {

		protected Roads m_roads;
		List<BuildingModel> m_suppliers;
		List<BuildingModel> m_demanders;
		protected Users.Ref m_user;
		int m_context;
		Buildings m_buildings;

		/// <summary>
		/// One entry per counted supplier in the current run; Apply walks these to report rates.
		/// </summary>
		HashSet<SupplierEntry > m_supplyingEntries = new HashSet<SupplierEntry>();
		/// <summary>
		/// Per-position transmission directions, written only through MarkTransmission.
		/// </summary>
		PositionMap< TransmittingRepresentation > m_roadsMap = new PositionMap<TransmittingRepresentation> ();
		/// <summary>
		/// First search step that claimed each road position in this run, read back when a second
		/// supplier arrives.
		/// </summary>
		PositionMap< BfsEntry > m_transmissionMap = new PositionMap<BfsEntry> ();

		protected abstract int GetDemandingValue (BuildingModel building);
		protected abstract int GetSupplyingValue(BuildingModel building);
		protected abstract void ApplyImpl(BuildingModel building, bool applied);
		public abstract void ApplyRate(BuildingModel supplier, float rate);
		protected abstract bool IsDemander(BuildingModel building);
		protected abstract bool IsSupplier(BuildingModel building);

		protected static Logger logger = new Logger ("resource dispatcher");

		public int total { get; private set; }
		public int used { get; private set; }
		public int current { get; private set; }
		/// <summary>
		/// Share of supply left over; total 10 and used 4 give current 6 and rate 0.6. It is 0 when
		/// nothing supplies, avoiding a division by zero.
		/// </summary>
		public float rate {
			get {
				return total != 0 ? current / (float)total : 0;
			}
		}
		public bool insufficient {get; private set;}
		public int context { get { return m_context; } }

		protected ResourceDispatcher () {
			
		}

		public ResourceDispatcher(bool markTransmitters) {
			
		}

		/// <summary>
		/// Demanders and suppliers are resolved per user, and the maps are cleared so no earlier
		/// run leaks in. Returns itself so Apply can be chained.
		/// </summary>
		public ResourceDispatcher Dispatch(
			Users.Ref user , 
			Buildings buildings , 
			IUserResolvable demanders,
			IUserResolvable suppliers ) {

			m_user = user;
			m_buildings = buildings;
			m_roads = buildings.roads;
			m_demanders = demanders [user];
			m_suppliers = suppliers [user];
			m_roadsMap.Clear ();
			m_transmissionMap.Clear ();
			m_supplyingEntries.Clear ();

			MarkRoads ();
			
			return this;
		}

		void MarkRoads() {
			var suppliers = m_suppliers;

			var open = new Queue<BfsEntry> ();

			total = used = current = 0;
			// A fresh context makes node marks from earlier runs count as unvisited.
			m_context = BuildingNode.GenerateContext ();
			var context = m_context;

			foreach (var supplier in suppliers) {
				if (! IsSupplier (supplier)) {
					continue;
				}
				var supplyingValue = GetSupplyingValue (supplier);

				total += supplyingValue;

				var entry = new SupplierEntry (this , supplier , supplyingValue , context);
				m_supplyingEntries.Add (entry);

				// The supplier's own position is added so a resource line at that position also
				// seeds the search.
				var nextToSupplier = supplier.GetNeighboringPositions ().ToList();
				// supplier-self
				nextToSupplier.Add (new Vector2(supplier.x, supplier.y));
				
				foreach (var pos in nextToSupplier) {
					var next = m_roads.Get (pos);
					if (next != null && next.building.isResourceLine) {
						open.Enqueue (new BfsEntry (entry, next));
					}
				}			
			}

			while ( open.Count > 0 ) {
				var stack = open.Dequeue ();

				var energy = stack.GetEnergy ();
				var node = stack.node;
				var building = node.building;

				// Node already claimed this run: steps with no energy stop here. Steps from the
				// same supplier, or from one sharing an equal supplying value, also stop.
				// Otherwise the two claims try to combine, and on success both suppliers' ready
				// steps are queued again.
				if (node.context == context) {
					if (energy == 0) {
						continue;
					}

					var before = m_transmissionMap.Get (node.pos);

					if (before.supplier == stack.supplier || before.supplier.supplyingValue == stack.supplier.supplyingValue) {
						continue;
					}

					if (before.Combine (stack)) {
						foreach (var entry in before.supplier.ready) {
							open.Enqueue (entry);
						}
						foreach (var entry in stack.supplier.ready) {
							open.Enqueue (entry);
						}
					}

					continue;
				} else if (energy > 0) {
					m_transmissionMap.Mark (stack, node.pos);

					foreach (var pos in building.GetNeighboringPositions ()) {
						var at = m_buildings.GetAt (pos);
						if (at != null && IsDemander (at)) {
							var demandNeeds = GetDemandingValue (at);
							var demandSatisfied = at.partialDemandingValue;
							if (demandNeeds <= demandSatisfied) {
								continue;
							}

							var sentry = stack.supplier;
							sentry.Supply (stack, at);
						}
					}

					var others = node.others;
					node.context = context;

					foreach (var adj in others.Where (other => other.building.isResourceLine)) {
						open.Enqueue (stack.GenerateNext(adj));
					}
				} else {
					// Out of energy: the step is parked with its supplier, and Extend can revive
					// it once extra energy arrives through a merge.
					stack.Suspend ();
				}
			}

			current = total - used;
		}


		/// <summary>
		/// Called by SupplierEntry.Supply for each amount handed to a demander.
		/// </summary>
		public void Demand(int value) {
			used += value;	
		}

		/// <summary>
		/// Finds the first of the four directions in which a step from `to` lands inside `from`'s
		/// area and marks both ends, `from` in the reverse direction. Nothing is marked when they
		/// do not touch.
		/// </summary>
		public void MarkTransmission( BuildingModel from , BuildingModel to , TransmittingResult value )
		{
			var area = from.GetArea ();

			for( var i = 0; i < 4; i++ ) {
				var direction = (Direction)i;
				if (area.Contains(to.pos + direction.GetVector())) {
					Mark (m_roadsMap, to, direction, value);
					Mark (m_roadsMap, from, direction.Reverse(), value);
					return;
				}
			}

		}

		static void Mark( PositionMap<TransmittingRepresentation> map, BuildingModel model, Direction direction , TransmittingResult value )
		{
			// Only roads and bridges hold transmission marks; other buildings are skipped.
			if (!model.IsRoad() && !model.IsBridge()) {
				return;
			}

			var rep = map.Get (model.pos);
			rep.Set (direction, value);
			// The updated representation is stored back at the position after Set.
			map.Mark (rep, model.pos);
		}

		/// <summary>
		/// A demander below its need is applied as unsupplied and sets insufficient. Every
		/// demander's partial amount is reset to 0 so the next Dispatch starts from nothing.
		/// </summary>
		public ResourceDispatcher Apply() {
			var insufficient = false;
			foreach (var demander in m_demanders) {
				if (!IsDemander (demander)) {
					continue;
				}
				if (demander.partialDemandingValue < GetDemandingValue (demander)) {
					insufficient = true;
					ApplyImpl (demander, false);
				} else {
					ApplyImpl (demander, true);
				}
				demander.partialDemandingValue = 0;
			}
			this.insufficient = insufficient;

			foreach (var entry in m_supplyingEntries) {
				entry.ApplyRate ();
			}

			return this;
		}

		public Result GetResult() {
			return new Result () {
				current = current,
				total = total,
				used = used,
				insufficient = insufficient,
				rate = rate
			};
		}

		public int CalculateDemandingValue( BuildingModel building )
		{
			return GetDemandingValue (building);
		}


		public struct Result {
			public int current;
			public int total;
			public int used;
			public bool insufficient;
			public float rate;
		}
	}

	/// <summary>
	/// Neither supplies nor demands, so Dispatch creates no entries and all totals and the rate
	/// stay 0.
	/// </summary>
	public class NullDispatcher : ResourceDispatcher {
		public NullDispatcher() {}

		protected override int GetDemandingValue(BuildingModel building)
		{
			return 0;
		}

		protected override int GetSupplyingValue(BuildingModel building)
		{
			return 0;
		}

		public override void ApplyRate(BuildingModel supplier , float rate)
		{}

		protected override void ApplyImpl(BuildingModel building, bool applied)
		{}

		protected override bool IsDemander(BuildingModel building)
		{
			return false;
		}

		protected override bool IsSupplier(BuildingModel building)
		{
			return false;
		}

	}


}
