/*
 * Serialized login slot data: the candidate buildings, read from the skills key and resolved
 * through their refs on each access, plus the lines spoken before and after the spin.
 */
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;

namespace President.App.MainStates
{
	public class LoginSlotModel
	{
		[SerializableField("skills")]
		protected List<Def<BuildingDef>.Ref> m_buildings;

		[SerializableField("msg1")]
		protected LoginSlotCharacterMessageModel m_msg1;

		[SerializableField("msg2")]
		protected LoginSlotCharacterMessageModel m_msg2;

		public List<BuildingDef> buildings
		{
			get
			{
				return m_buildings.Select(b => b.Value).ToList();
			}
		}

		public LoginSlotCharacterMessageModel msg1
		{
			get
			{
				return m_msg1;
			}
		}

		public LoginSlotCharacterMessageModel msg2
		{
			get
			{
				return m_msg2;
			}
		}
	}
}
