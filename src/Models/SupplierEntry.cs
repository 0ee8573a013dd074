/*
 * Per-supplier bookkeeping for the dispatcher's breadth-first search. A SupplierEntry holds its
 * amount through a SupplyingValue, its reach (supplying distance plus extra energy), search steps
 * ready or suspended, and demanders it could only partly serve. A BfsEntry is one search step: a
 * node, its distance from the source and the previous step. When two suppliers meet, Combine lends
 * each the other's leftover energy and merges their amounts into one pool. Demanders left short
 * are then retried from that pool.
 */
using System.Collections.Generic;


namespace President.Models
{
	public class SupplierEntry
	{
		public HashSet<BfsEntry> ready = new HashSet<BfsEntry> ();
		HashSet<SupplierEntry> m_combined = new HashSet<SupplierEntry> ();
		HashSet<BfsEntry> m_suspended = new HashSet<BfsEntry> ();
		List<BuildingModel> m_partialDemanders = new List<BuildingModel>();

		public ResourceDispatcher dispatcher;
		public BuildingModel source;
		public int supplyingDistance;
		public SupplyingValue supplyingValue;
		public int extraEnergy;
		public int context;

		public SupplierEntry (ResourceDispatcher dispatcher , BuildingModel source, int supplyingValue , int context) {
			this.dispatcher = dispatcher;
			this.source = source;
			this.supplyingDistance = source.supplyingDistance;
			this.supplyingValue = new SupplyingValue (supplyingValue , this);
			this.context = context;
			// Registering on the source lets ApplyRate and Merge reach the entry that currently
			// owns the source.
			source.supplierEntry = this;
		}

		static Logger logger = new Logger ("resource dispatcher");


		public float remainingRate
		{
			get
			{
				// 4 left of an original 10 gives 0.4.
				return supplyingValue.value / (float)supplyingValue.originalValue;
			}
		}

		public void ApplyRate() {
			// Reads through source.supplierEntry, which after a Merge may be the absorbing entry,
			// so the pooled rate is reported.
			dispatcher.ApplyRate (source, source.supplierEntry.remainingRate);
		}

		public void Suspend( BfsEntry entry ) {
			m_suspended.Add (entry);
		}

		/// <summary>
		/// The first meeting with `other` adds its leftover as extra energy. If that is positive,
		/// suspended steps become ready and the old ready set, passed through Reset, becomes the
		/// suspended set. A repeat meeting clears ready and returns false, so nothing is requeued.
		/// For example, distance 3 plus extra 2 lets steps stalled at distance 3 continue with
		/// energy 2.
		/// </summary>
		public bool Extend( int extra , SupplierEntry other) {
			if (m_combined.Add (other)) {
				if (extra > 0) {
					extraEnergy += extra;
					var swap = ready;
					ready = m_suspended;
					m_suspended = swap.Reset ();
				}
				return true;
			} else {
				ready.Clear ();
				return false;
			}
		}

		public void OnChangeSupplyingValue(SupplyingValue newValue)
		{
			supplyingValue = newValue;
			supplyingValue.Add (this);
		}

		/// <summary>
		/// Moves other's remaining and original amounts into this pool, leaving other's at zero.
		/// Other's source is then pointed here, and every user of the pool retries its delayed
		/// demanders.
		/// </summary>
		public void Merge(SupplierEntry other)
		{
			if (supplyingValue == other.supplyingValue) {
				return;
			}

			supplyingValue.value += other.supplyingValue.value;
			other.supplyingValue.value = 0;

			supplyingValue.originalValue += other.supplyingValue.originalValue;
			other.supplyingValue.originalValue = 0;

			other.supplyingValue.ChangeValue (supplyingValue);
			other.source.supplierEntry = this;

			foreach (var entry in supplyingValue.users) {
				entry.InvokeDelayedSupply ();
			}
		}

		public void InvokeDelayedSupply()
		{
			if (m_partialDemanders.Count == 0) {
				return;
			}

			// Copied before clearing, because Supply may add a demander back to the list.
			var list = new List<BuildingModel>(m_partialDemanders);
			m_partialDemanders.Clear ();

			foreach( var demander in list ) {
				Supply (null, demander);
			}
		}

		void ScheduleDelayedSupply( BuildingModel demander )
		{
			m_partialDemanders.Add (demander);
		}

		/// <summary>
		/// Gives the demander what it still lacks, need minus partial amount. Need 5, partial 1 and
		/// 3 available: delta 4 exceeds 3, so the demander reaches 4, the pool drops to 0 and the
		/// demander waits for a later merge. Returns true only when the gap is fully covered.
		/// </summary>
		public bool Supply( BfsEntry entry , BuildingModel demander )
		{
			var value = dispatcher.CalculateDemandingValue (demander);
			var delta = value - demander.partialDemandingValue;

			if (delta == 0) {
				return false;
			}

			if (supplyingValue.value >= delta) {
				dispatcher.Demand (delta);
				supplyingValue.value -= delta;
				demander.partialDemandingValue += delta;
				return true;
			} else {
				dispatcher.Demand (supplyingValue.value);
				demander.partialDemandingValue += supplyingValue.value;
				supplyingValue.value = 0;

				ScheduleDelayedSupply( demander );

				return false;
			}

		}
	}











	public class BfsEntry
	{
		public SupplierEntry supplier;
		public BuildingNode node;

		public int distance;
		public BfsEntry previous;

		public BfsEntry( SupplierEntry supplier , BuildingNode node , int distance = 0 , BfsEntry previous = null )
		{
			this.supplier = supplier;
			this.node = node;
			this.distance = distance;
			this.previous = previous;
		}

		public BfsEntry GenerateNext( BuildingNode next )
		{
			return new BfsEntry (supplier , next , distance + 1 , this);
		}

		public int GetEnergy()
		{
			// Supplying distance 3 with no extra: a step at distance 3 has energy 0 and gets
			// suspended.
			return supplier.extraEnergy + supplier.supplyingDistance - distance;
		}

		public BuildingModel GetPreviousBuilding()
		{
			// The first step has no previous step, so the supplier's own building is returned.
			return previous != null ? previous.node.building : supplier.source;
		}

		public void Suspend()
		{
			supplier.Suspend (this);
		}

		public bool Combine( BfsEntry other )
		{
			var local = this.GetEnergy ();
			var remote = other.GetEnergy ();
			var found = false;

			// `|=` evaluates both Extend calls, so each side always receives the other's energy.
			found |= supplier.Extend (remote, other.supplier);
			found |= other.supplier.Extend (local, supplier);

			if (found) {
				supplier.Merge (other.supplier);
			}

			return found;
		}
	}
}
