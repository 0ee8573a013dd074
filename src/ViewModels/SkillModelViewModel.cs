/*
 * Provides three small view models for building information. SkillModelViewModel answers
 * passive-skill questions for a specific user and placed building, while SkillDefViewModel answers
 * them from the building definition alone. The two skill types expose the same property names, so
 * either can fill a skill list. FieldTypeViewModel shows a field type and can swap in a
 * replacement icon.
 */
using UnityEngine;
using System;

using President.Models;
using President.Models.Defs;
using System.Text;
using System.Linq;

namespace President.ViewModels
{
	public class SkillModelViewModel : ViewModel
	{
		BuildingModel m_model;
		BuildingPassiveSkill m_skill;
		UserModel m_user;
		bool m_isSecret;

		public SkillModelViewModel( UserModel user, BuildingModel model, BuildingPassiveSkill skill, bool isSecret )
		{
			m_user = user;
			m_skill = skill;
			m_model = model;
			m_isSecret = isSecret;
		}

		public string description
		{
			get
			{
				return m_skill.GetSkillDescription();
			}
		}

		public bool isUnlocked
		{
			get
			{
				return m_skill.IsUnlocked( m_user, m_model );
			}
		}

		public bool available
		{
			get
			{
				return m_skill.IsAvailable( m_user, m_model );
			}
		}

		public string unlockLevel
		{
			get
			{
				// The unlock level is shown only when the building has no remodels; with remodels
				// the result is empty.
				if( m_model.remodels == null || m_model.remodels.Count <= 0 )
				{
					return string.Format( GameString.GetString( Message.Common_msg.BUILDING_INFO_UNLOCKLEVEL ), m_skill.level );
				}
				else
				{
					return string.Empty;
				}
			}
		}

		public string unlockDescription
		{
			get
			{
				return m_skill.condition.GetDesc();
			}
		}
	}

	public class FieldTypeViewModel : ViewModel
	{
		FieldTypeDef m_def;

		string m_iconName;

		public FieldTypeViewModel( FieldTypeDef def )
		{
			m_def = def;
			m_iconName = string.Empty;
		}

		public void SetVsIcon( string iconName )
		{
			m_iconName = iconName;
		}

		public string name
		{
			get
			{
				return m_def.name;
			}
		}

		public SpriteRepresentation icon
		{
			get
			{
				// An empty icon name, the default until SetVsIcon is called, means the field
				// type's own icon is used.
				if( m_iconName == string.Empty )
				{
					return m_def.icon;
				}
				else
				{
					return SpriteRepresentation.Common( m_iconName );
				}
			}
		}
	}

	public class SkillDefViewModel : ViewModel
	{
		BuildingDef m_def;
		BuildingPassiveSkill m_skill;
		bool m_isSecret;

		public SkillDefViewModel( BuildingDef def, BuildingPassiveSkill skill, bool isSecret = true )
		{
			m_def = def;
			m_skill = skill;
			m_isSecret = isSecret;
		}

		public string description
		{
			get
			{
				return m_skill.GetSkillDescription();
			}
		}

		public bool isUnlocked
		{
			get
			{
				// A skill seen only through its definition is never reported as unlocked or
				// available.
				return false;
			}
		}

		public bool available
		{
			get
			{
				return false;
			}
		}

		public string unlockLevel
		{
			get
			{
				// Returns an empty string when any remodel definition lists this building's id,
				// and the formatted unlock level otherwise.
				if( Def<BuildingRemodelDef>.GetAll().SelectMany( def => def.buildings ).Any( bdef => bdef.id == m_def.id ) )
				{
					return string.Empty;
				}
				else
				{
					return string.Format( GameString.GetString( Message.Common_msg.BUILDING_INFO_UNLOCKLEVEL ), m_skill.level );
				}
			}
		}

		public string unlockDescription
		{
			get
			{
				return m_skill.condition.GetDesc();
			}
		}
	}
}
