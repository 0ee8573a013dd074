/*
 * Holds the data of several responses: each class keeps protected fields filled from the keys
 * named in their SerializableField attributes and exposes each through a read-only property. List
 * properties return the stored list itself, so changes a caller makes show up in the model.
 */
using System.Collections.Generic;
using UnityEngine;

namespace President.Models
{
	public class BuidingLaboResponseModel
	{
		[SerializableField("developLabo")]
		protected List<BuildingLaboModel> m_laboList;
		
		/// <summary>
		/// Stays null until the field is filled, and with no setter only subclasses or the
		/// serializer can assign it.
		/// </summary>
		public List<BuildingLaboModel> labos
		{
			get { return m_laboList; }
		}
	}
	
	public class DevelopBuidingResponseModel
	{
		[SerializableField("developBuildings")]
		protected List<DevelopBuildingModel> m_developBuildingList;
		
		public List<DevelopBuildingModel> developBuildings
		{
			get { return m_developBuildingList; }
		}
	}
	
	public class RecycleResponseModel
	{
		[SerializableField("recycles")]
		protected List<RecycleModel> m_recycleList;
		
		public List<RecycleModel> recycleList
		{
			get { return m_recycleList; }
		}
	}
	
	public class RecycleExecuteResponseModel
	{
		[SerializableField("items")]
		protected List<Reward> m_items;
		
		public List<Reward> items
		{
			get { return m_items; }
		}
	}
	
	public class EvolutionResponseModel
	{
		[SerializableField("evolutions")]
		protected List<EvolutionModel> m_evolutionList;
		
		/// <summary>
		/// Starts at 1 and is marked Optional, so it stays 1 unless this key is written. Both the
		/// literal and the int getter depend on XorInt converting to and from int implicitly.
		/// </summary>
		[Optional]
		[SerializableField("ratioValue")]
		protected XorInt m_ratioValue = 1;
		
		public List<EvolutionModel> evolutionList
		{
			get { return m_evolutionList; }
		}
		
		public int ratioValue
		{
			get { return m_ratioValue; }
		}
	}
	
	public class EvolutionExecuteResponseModel
	{
		[SerializableField("isSucceed")]
		protected bool m_isSucceed;
		
		public bool isSucceed
		{
			get { return m_isSucceed; }
		}
	}
}
