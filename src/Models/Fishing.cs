/*
 * Tracks fishing runs, one FishingModel per building, each holding the fishing definition and an
 * end time computed from the start time. Fishings wraps the list and serializes it as a whole. Its
 * Add merges a run into the existing entry for the same building instead of adding a second one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;

namespace President.Models
{
	public class FishingModel
	{
		[SerializableField ("buildingId")]
		protected Def<BuildingDef>.Ref m_building;
		[SerializableField ("fishingId")]
		protected Def<FishingDef>.Ref m_fishingId;
		[SerializableField ("completeAt")]
		protected DateTime m_endFishingAt;

		public FishingModel ()
		{
		}
		public FishingModel (BuildingModel model, FishingDef def, DateTime startAt)
		{

			m_building = new Def<BuildingDef>.Ref (model.buildingId);
			m_fishingId = def.Reference;
			// Only the end time is stored; the start is recovered later as end minus fishingTime.
			m_endFishingAt = startAt + def.fishingTime;
		}

		public BuildingDef building {
			get{ return m_building.Value;}
		}

		public FishingDef fishing {
			get{ return m_fishingId.Value;}
		}

		public DateTime endFishingAt {
			get { return m_endFishingAt; }
			set{ m_endFishingAt = value; }
		}

		public TimeSpan remainingFishing {
			get { return m_endFishingAt - TimeProvider.time; }
		}

		public TimeSpan progressFishing {
			// The start is rebuilt as end minus fishingTime. A start of 10:00 with 30 minutes
			// gives an end of 10:30, so at 10:10 progress is 10 minutes and remainingFishing is
			// 20. Outside that window, remainingFishing turns negative after the end and progress
			// is negative before the start.
			get{ return TimeProvider.time - (endFishingAt - fishing.fishingTime); }
		}

		public void Copy (FishingModel model)
		{
			m_building = model.m_building;
			m_fishingId = model.m_fishingId;
			m_endFishingAt = model.m_endFishingAt;

		}
	}
	
	public class Fishings : IObjSerializable, IObjDeserializable, IEnumerable<FishingModel>
	{
		private List<FishingModel> m_elements = new List<FishingModel>();
		
		public Fishings ()
		{

		}

		#region IEnumerable implementation

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator ();
		}
		#endregion
		
		public FishingModel Get(BuildingModel model)
		{
			return m_elements.FirstOrDefault(e => e.building.id == model.buildingId);
		}
		
		public void Add(FishingModel model)
		{
			// An existing entry for the same building is overwritten in place with Copy, so
			// references already held to it see the new values.
			FishingModel fishingModel = m_elements.FirstOrDefault(e => e.building.id == model.building.id);

			if(fishingModel != null)
			{
				fishingModel.Copy (model);
			}
			else
			{
				m_elements.Add(model);
			}
		}
		
		public void Remove(FishingModel model)
		{
			m_elements.Remove(model);
		}
		
		#region IObjSerializable implementation
		public object Serialize (SerializationContext ctx)
		{
			return ObjSerializer.Serialize (m_elements, ctx);
		}
		#endregion

		#region IObjDeserializable implementation
		public void Deserialize (SerializationContext ctx, IDeserializationRoot o)
		{
			m_elements = ObjSerializer.Deserialize<List<FishingModel>> (o, ctx);
		}
		#endregion

		#region IEnumerable implementation
		public IEnumerator<FishingModel> GetEnumerator ()
		{
			return m_elements.GetEnumerator ();
		}
		#endregion
	}
}
