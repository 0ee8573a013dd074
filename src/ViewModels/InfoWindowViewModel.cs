/*
 * Builds the data for a building information window, either from a building-parameter source or
 * from a user's placed BuildingModel. Both constructors collect passive-skill view models. When
 * the building has separate single and multi active skills at its level, they also choose a
 * starting scene from Session.current and hook ChangeScene onto OnChangeScene so the window can
 * toggle between the two. The scene then steers activeSkill, which in turn drives the specialist,
 * staff and PvP properties. Passive skills are paged five at a time. Level text shows remodel
 * progress when remodels exist, and level over max level otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using President.Grid;
using President.Models;
using President.Models.Defs;
using UnityEngine;

namespace President.ViewModels
{
    /// 施設情報ウィンドウのビューモデル
    public class InfoWindowViewModel : ViewModel
    {
        /// <summary>
        /// Building source. The BuildingModel constructors store a BuildingModel here, and level,
        /// isLevelMax, isUnlockedSpecialist and specialistDescription test for that type.
        /// </summary>
        IHasBuildingParameter m_model;
        BuildingDef m_def;
        public Command OnChangeScene;
        /// <summary>
        /// All passive-skill view models, in the definition's order; skill reads one page of them.
        /// </summary>
        List<ViewModel> m_skills;
        /// <summary>
        /// Start index of the shown page, moved in steps of five.
        /// </summary>
        int m_skillOffset;
        /// <summary>
        /// Which active-skill variant to show; it stays ALL unless isSwitchSkill held at
        /// construction.
        /// </summary>
        SkillInvokeSceneType scene;

        public InfoWindowViewModel( IHasBuildingParameter model )
        {
            // Starting with an empty delegate lets OnChangeScene be invoked without a null check,
            // even when no scene switch is hooked.
            OnChangeScene = delegate {};
            m_skills = new List<ViewModel>(5);
            scene = SkillInvokeSceneType.ALL;
            m_model = model;

            // 施設情報だけ表示
            m_def = model.buildingParam.building;

            // Only the first passive skill is not secret; every later one is built with isSecret
            // true.
            bool isSecret = false;
            foreach( var skill in m_def.passiveSkills )
            {
                m_skills.Add( new SkillDefViewModel(m_def,skill,isSecret) );
                isSecret = true;
            }

            // isSwitchSkill reads m_model, so this must come after m_model is set; when it holds,
            // Session.current must exist.
            if(isSwitchSkill)
            {
                scene = Session.current.isMulti ? SkillInvokeSceneType.MULTI : SkillInvokeSceneType.SINGLE;
                OnChangeScene += ChangeScene;
            }
            
        }

        /// <summary>
        /// Delegates to the BuildingModel constructor, using the model held by the given Building.
        /// </summary>
        public InfoWindowViewModel( UserModel user, Building building ) :
            this( user,building.buildingModel )
        {
        }

        public InfoWindowViewModel( UserModel user, BuildingModel model )
        {
            OnChangeScene = delegate {};
            m_skills = new List<ViewModel>(5);
            scene = SkillInvokeSceneType.ALL;
            m_model = model;

            // 施設情報だけ表示
            m_def = model.def;

            bool isSecret = false;
            foreach( var skill in m_def.passiveSkills )
            {
                // SkillModelViewModel answers unlock and availability for this specific user and
                // model.
                var viewModel = new SkillModelViewModel( user, model, skill, isSecret );
                m_skills.Add( viewModel );
                // A skill is secret when the skill before it is still locked: if skill 1 is
                // locked, skill 2 is secret, and skill 1 itself never is.
                isSecret = !viewModel.isUnlocked;
            }

            if(isSwitchSkill)
            {
                scene = Session.current.isMulti ? SkillInvokeSceneType.MULTI : SkillInvokeSceneType.SINGLE;
                OnChangeScene += ChangeScene;
            }

        }

        //各グリッドサイズに対応する画像リソースのテーブル：
        private static  System.Collections.Generic.Dictionary<int, string> s_gridSprites = new Dictionary<int, string>() {
            { 11, "CB_UI_Sign_Grid01_A_001"},
            { 12, "CB_UI_Sign_Grid02_A_001"},
            { 13, "CB_UI_Sign_Grid09_A_001"},
            { 22, "CB_UI_Sign_Grid03_A_001"},
            { 23, "CB_UI_Sign_Grid04_A_001"},
            { 24, "CB_UI_Sign_Grid08_A_001"},
            { 33, "CB_UI_Sign_Grid05_A_001"},
            { 34, "CB_UI_Sign_Grid06_A_001"},
            { 44, "CB_UI_Sign_Grid07_A_001"},
            { 48, "CB_UI_Sign_Grid10_A_001"},
    	};

        public IEnumerable<ViewModel> skill
        {
            get
            {
                // Yields a page of up to five skills from the offset. With 7 skills, offset 5 yields
                // the last two.
                for( int i = m_skillOffset; i < Math.Min( m_skillOffset + 5, m_skills.Count ); ++i )
                {
                    yield return m_skills[i];
                }
            }
        }

        /// <summary>
        /// Advances one page of five; hasNextPassiveSkill reports whether another page exists.
        /// </summary>
        public void OnNextPassiveSkill()
        {
            m_skillOffset += 5;
            SetDirty();
        }

        public void OnPrevPassiveSkill()
        {
            m_skillOffset -= 5;
            SetDirty();
        }

        public bool hasNextPassiveSkill
        {
            get
            {
                // True while skills remain past this page: with 7 skills, offset 0 gives 7 > 5,
                // true, and offset 5 gives 7 > 10, false.
                return m_skills.Count > m_skillOffset + 5;
            }
        }

        public bool hasPrevPassiveSkill
        {
            get
            {
                return m_skillOffset > 0;
            }
        }

        public List<FieldTypeViewModel> fieldTypeIcons
        {
            get
            {
                // With no placeable field types, the empty list is returned and the VS entry is
                // not added either.
                var ret = Enumerable.Empty<FieldTypeViewModel>().ToList();
                if( m_def.placableFieldType.IsNullOrEmpty() )
                {
                   return ret;
                }

                ret = m_def.placableFieldType.Select( x => new FieldTypeViewModel( x ) ).ToList();

                // Buildings that can be used in multi get one extra entry: the field type
                // definition with id 1, with its icon replaced by the VS icon.
                if( m_def.canMulti )
                {
                    var fieldType = new FieldTypeViewModel( Def<FieldTypeDef>.Get( 1 ) );
                    fieldType.SetVsIcon( "CB_UI_Icon_AttributeVS01_A_001" );
                    ret.Add( fieldType );
                }

                return ret;
            }
        }

        public string gridSprite
        {
            get
            {
                Vector2 shape = m_def.shape;
                if( shape.y < shape.x )
                {
                    //　大きさスクリプト上と表記法が違うので、大きいほうが横幅になるように補正
                    shape = new Vector2( shape.y, shape.x );
                }
                // The key is the smaller side times ten plus the larger side. A 4 by 2 shape is
                // swapped to 2 by 4, giving 20 + 4 = 24. Sizes with no table entry return
                // "__INVALID".
                int key = Round.ToInt( shape.x * 10f ) + Round.ToInt( shape.y );
                if( !s_gridSprites.ContainsKey( key ) ) return "__INVALID";
            	return s_gridSprites[key];
            }
        }

        public BuildingActiveSkill activeSkill
        {
            get
            {
                // A level-specific parameter for the model takes precedence over the definition's
                // own active skill. When one exists, the MULTI and SINGLE scenes look up the
                // variant for that scene at the model's level, and ALL uses the parameter found
                // for the model.
                var activeSkillParam = BuildingActiveSkillParamDef.Get(m_model);
                if(activeSkillParam != null)
                {
                    switch(scene)
                    {
                        case SkillInvokeSceneType.MULTI:
                            return BuildingActiveSkillParamDef.Get(m_model.buildingParam.building, m_model.GetLevel(),SkillInvokeSceneType.MULTI).activeSkill;
                        case SkillInvokeSceneType.SINGLE:
                            return BuildingActiveSkillParamDef.Get(m_model.buildingParam.building, m_model.GetLevel(),SkillInvokeSceneType.SINGLE).activeSkill;
                        default:
                            return activeSkillParam.activeSkill;
                    }
                }

                return m_def.activeSkill;
            }
        }

        //アクティブスキルはどちらかの出番のみある
        public bool isSwitchSkill
        {
            get
            {
                var defaultDef = BuildingActiveSkillParamDef.Get(this.m_model.buildingParam.building, this.m_model.GetLevel(), SkillInvokeSceneType.ALL);  
                var singleDef  = BuildingActiveSkillParamDef.Get(this.m_model.buildingParam.building, this.m_model.GetLevel(), SkillInvokeSceneType.SINGLE);
                var multiDef   = BuildingActiveSkillParamDef.Get(this.m_model.buildingParam.building, this.m_model.GetLevel(), SkillInvokeSceneType.MULTI);
                
                // Switching is offered only when there is no scene-neutral entry at this level but
                // there are both single and multi entries.
                return defaultDef == null && (singleDef != null &&  multiDef != null);
            }
        }

        public bool isSingleSkill
        {
            get
            {
                return scene == SkillInvokeSceneType.SINGLE;
            }
        }

        public SpriteRepresentation sprite
        {
            get
            {
                return m_def.icon;
            }
        }

        /// <summary>
        /// activeSkill is looked up again on every read, so this follows the current scene.
        /// </summary>
        public bool isSpecialist
        {
            get
            {
                return activeSkill != null;
            }
        }

        public bool isSR
        {
            get
            {
                return activeSkill != null;
            }
        }

        public bool isActiveSkillUsePvp
        {
            get
            {
                // In switch mode, the multi scene counts as usable in PvP straight away.
                if(isSwitchSkill && scene == SkillInvokeSceneType.MULTI)
                {
                   return true;
                }

                // Otherwise the level parameter's skill and the definition's skill must both allow
                // scenes other than SINGLE; when there is no parameter, only the definition's
                // skill is checked.
                var activeSkillParam = BuildingActiveSkillParamDef.Get(m_model);
                if(activeSkillParam != null)
                {
                    if(activeSkillParam.activeSkill.enabledSceneType != SkillInvokeSceneType.SINGLE && m_def.activeSkill.enabledSceneType != SkillInvokeSceneType.SINGLE) // pvpで使えるか
                    {
                        return true;
                    }
                }
                else if(m_def.activeSkill.enabledSceneType != SkillInvokeSceneType.SINGLE) // pvpで使えるか
                {
                    return true;
                }

                return false;
            }
        }

        public SpriteRepresentation vsBadgeIcon
        {
            get
            {
                return SpriteRepresentation.Common( "CB_UI_Icon_AttributeVS02_A_001" );
            }
        }

        public Models.Defs.StaffDef staff
        {
            get
            {
                // Null when there is no active skill; the specialist image, icon and name
                // properties build on this and fall back to null or an empty string.
                if(activeSkill == null)
                {
                    return null;
                }

                return activeSkill.descDef.staff;
            }
        }

		public bool isUnlockedSpecialist
		{
			get
			{
                // Any source other than a BuildingModel is treated as unlocked.
                var buildingModel = m_model as BuildingModel;
                if( buildingModel == null )
				{		
					return true;    //建物モデルがHousing扱いにより、残らぬため）
				}

				return buildingModel.UnlockActiveSkill();
			}
		}

        public string specialistUnlockLevel
        {
            get
            {
                // Uses the first passive skill of type ReleaseActiveSkillPassiveSkill and prefixes
                // its level with "Lv.", so level 10 gives "Lv.10"; with none it returns an empty
                // string.
                var skill = m_def.passiveSkills.OfType<Models.Skills.ReleaseActiveSkillPassiveSkill>().FirstOrDefault();
                if(skill == null)
                {
                    return string.Empty;
                }

                return "Lv." + skill.level;
            }
        }

        public SpriteRepresentation specialistImage
        {
            get
            {
                return staff != null ? staff.tallImage : null;
            }
        }

        public SpriteRepresentation specialistIcon
        {
            get
            {
                return staff != null ? staff.image : null;
            }
        }

        public string specialistName
        {
            get
            {
                return staff != null ? staff.name : string.Empty;
            }
        }

        public string specialistDescription
        {
            get
            {

                // The "as" cast passes null for sources that are not a BuildingModel.
                return activeSkill != null ? activeSkill.GetSkillDescription(this.m_model as BuildingModel) : string.Empty;
            }
        }

        public string name
        {
            get
            {
                return m_def.name;
            }
        }

        public int needWater
        {
            get
            {
                // Negates the model's value: -3 becomes 3, and 3 becomes -3.
                return -m_model.GetNeedWater();
            }
        }

        public int needElectricity
        {
            get
            {
                return -m_model.GetNeedElectricity();
            }
        }

        public string level
        {
            get
            {
                // A BuildingModel with remodels shows completed over total remodels, e.g. "1/3". A
                // source that is not a BuildingModel but has remodel definitions shows "0/count".
                // Everything else shows level over max level.
                var model = m_model as BuildingModel;
                if( model != null )
                {
                    if( model.remodels != null && 0 < model.remodels.Count )
                    {
                        return string.Format( "{0}/{1}", model.completeRemodelCount, model.remodels.Count );
                    }
                }
                else
                {
                    int count = BuildingRemodelDef.Get( m_model.buildingParam.building ).Count();
                    if( 0 < count )
                    {
                        return string.Format( "0/{0}", count );
                    }
                }

                return string.Format( "{0}/{1}", m_model.GetLevel(), m_model.GetMaxLevel() );
            }
        }

        public bool isLevelMax
        {
            get
            {
                // Follows the same three cases as level: remodel progress decides when remodels
                // exist, a source that is not a BuildingModel but has remodel definitions is never
                // at max, and otherwise level must equal max level.
                var model = m_model as BuildingModel;
                if( model != null )
                {
                    if( model.remodels != null && 0 < model.remodels.Count )
                    {
                        return model.completeRemodelCount == model.remodels.Count; // 改装済み
                    }
                }
                else
                {
                    int count = BuildingRemodelDef.Get( m_model.buildingParam.building ).Count();
                    if( 0 < count )
                    {
                        return false; // 改装可能
                    }
                }

                return m_model.GetLevel() == m_model.GetMaxLevel();
            }
        }

        public string range
        {
            get
            {
                // IBuildingModel sources report their effect area directly. Others add the effect
                // range on both sides of the footprint: range 2 by 1 on a 3 by 2 shape gives 2*2+3
                // by 1*2+2, shown as "7x4".
                if( m_model is IBuildingModel )
                {
                    var area = (RectArea)( (IBuildingModel)m_model ).GetEffectArea();
                    return string.Format( "{0}x{1}", area.width, area.height );
                }
                else
                {
                    var effectRange = m_model.GetEffectRange();
                    var shape = m_model.GetShape(false);
                    return string.Format( "{0}x{1}", effectRange.x * 2 + shape.x, effectRange.y * 2 + shape.y );
                }
            }
        }

        public ViewModel description
        {
            get
            {
                // Creates a new description view model on every read.
                return new BuildingDescriptionViewModel( this, m_model );
            }
        }

        public string categoryName
        {
            get
            {
                return m_model.buildingParam.building.type.name;
            }
        }

        public Color categoryColor
        {
            get
            {
                return m_model.buildingParam.building.type.color;
            }
        }
        void ChangeScene()
        {
            // Toggles between MULTI and SINGLE; any other value, including ALL, moves to MULTI.
            if(scene == SkillInvokeSceneType.MULTI)
            {
                scene = SkillInvokeSceneType.SINGLE;
            }
            else
            {
                scene = SkillInvokeSceneType.MULTI;
            }
            SetDirty();
        }
    }
}
