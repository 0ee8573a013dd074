/*
 * Implements IBuildingModel around a BuildingParameterDef with all state in local fields. The
 * position, rotation, placability, road-connection and moving-cost setters each raise OnEvent with
 * a BuildingModel.Event so listeners can refresh. Freeze stops position changes, but the event
 * still fires. Asset lookups pick the lower-graphics variant unless ForcedHighGraphics was called.
 * The completed flag chooses between the still assets and the variants requested with true.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using President.Models;
using President.Models.Defs;
using President.Models.Skills;

namespace President.Grid
{
    public class TemporaryBuildingModel : IBuildingModel
    {
        public event Action<BuildingModel.Event> OnEvent;

        /// <summary>
        /// Position setters skip the store while this is true but still emit.
        /// </summary>
        bool m_frozen;

        BuildingParameterDef m_building;
        Users.Ref m_user;
        protected bool m_higher;
        private bool m_completed;

        private PriceModel m_movingCost;

        BuildingParameterDef IHasBuildingParameter.buildingParam { get { return m_building; } }
        public BuildingParameterDef buildingParam { get { return m_building; } }
        public BuildingDef def { get { return m_building.building; } }
        public BuildingParameterDef paramDef { get { return m_building; } }
        public Users.Ref user { get { return m_user; } }

        private Vector2 m_pos;
        private bool m_isPlacable = true;

        private bool m_isConnectedRoad = true;


        /// <summary>
        /// Leaves building and user unset, so the def-based members fail until Reset is called.
        /// </summary>
        public TemporaryBuildingModel() {
            m_completed = true;
            m_movingCost = PriceModel.Empty;
        }
        public TemporaryBuildingModel(BuildingParameterDef building) {
            m_completed = true;
            m_movingCost = PriceModel.Empty;
            m_user = Session.current.self.Reference;
            m_building = building;
        }
        /// <summary>
        /// A null user falls back to the session's own user. completed overrides the default of
        /// true.
        /// </summary>
        public TemporaryBuildingModel(Users.Ref user, BuildingParameterDef building, bool completed) {
            m_completed = true;
            m_movingCost = PriceModel.Empty;
            if (user == null) {
                user = Session.current.self.Reference;
            }
            m_user = user;
            m_building = building;
            m_completed = completed;
        }

        /// <summary>
        /// Changes only user and building; position, rotation and completion are kept.
        /// </summary>
        public void Reset(BuildingParameterDef building)
        {
            m_user = Session.current.self.Reference;
            m_building = building;
        }

        public void ForcedHighGraphics()
        {
            m_higher = true;
        }

        public void Unfreeze()
        {
            m_frozen = false;
        }
        public void Freeze()
        {
            m_frozen = true;
        }

        public string name { get { return "TEMPORARY"; } }
        public bool isRoad { get { return def.isRoad; } }
        public bool isRail { get { return def.isRail; } }
        public bool isBridge { get { return def.isBridge; } }
        public bool isCollectable { get { return false; } }
        public bool fired { get; set; }
        public bool rotation { get; set; }
        public Vector2 shape { get { return this.GetRawShape(); } }
        /// <summary>
        /// Adds completed remodels and self-targeted ExtendPassiveSkills to the base range. Skills
        /// come from the first matching building in the session user's EFFECT_RANGE_EXTEND index.
        /// If that index is empty, they come from def skills whose AreaCondition matches that
        /// user's area. A non-empty index with no matching id adds no skill bonus. Example: base
        /// (2,2), a remodel adding (1,1) and one skill of 2 give (5,5).
        /// </summary>
        public Vector2 effectRange
        {
            get
            {
                var range = buildingParam.GetEffectRange();

                if (def.isRemodel)
                {
                    List<BuildingRemodelModel> remodels = Session.current.remodels.GetFromBuildingModel(this);
                    foreach (BuildingRemodelModel remodel in remodels.Where(x => x.isCompleted))
                    {
                        range += remodel.remodel.appendEffectArea;
                    }
                }

                // This is the session user, not the m_user this model was built with.
                var user = Session.current.user;

                var buildingModels = user.buildings.passiveSkillTypes[user].Get(PassiveSkillType.EFFECT_RANGE_EXTEND);
                if (buildingModels.Count() > 0)
                {
                    foreach (var buildingModel in buildingModels)
                    {
                        if (buildingModel.buildingParam.id == m_building.id)
                        {
                            int distance = 0;
                            if (buildingModel.availablePassiveSkills != null)
                            {
                                foreach (var passiveSkill in buildingModel.availablePassiveSkills)
                                {
                                    if (!(passiveSkill is ExtendPassiveSkill)) continue;
                                    if (!passiveSkill.IsSelf()) continue;

                                    // Each skill sets distance to its own value (it does not add to
                                    // it), so range grows by the sum of the skills.
                                    passiveSkill.ManipulateEffectRange(ref distance);
                                    range += new Vector2(distance, distance);
                                }
                            }
                            break;
                        }
                    }
                }
                else
                {
                    int distance = 0;
                    foreach (var passiveSkill in def.passiveSkills)
                    {
                        if (!(passiveSkill is ExtendPassiveSkill)) continue;
                        if (!passiveSkill.IsSelf()) continue;

                        if(!(passiveSkill.condition is AreaCondition)) continue;
                        if (passiveSkill.condition.value != user.area.def.id) continue;

                        passiveSkill.ManipulateEffectRange(ref distance);
                        range += new Vector2(distance, distance);

                        Debug.Log(passiveSkill);
                    }
                }

                return range;
            }
        }

        public double increaseCoin { get { return buildingParam.GetIncreaseCoin(); } }
        public bool canInput { get; set; }
        public bool isCollide { get; set; }
        public bool isVirtual { get; set; }

        public PriceModel movingCost { get { return m_movingCost; } set { m_movingCost = value; Emit();} }

        /// <summary>
        /// Reads round each axis (Mathf.Round sends .5 to the even number, so 2.5 gives 2), and
        /// mapX/mapY scale that by 100, so x 3.4 gives 300.
        /// </summary>
        public Vector2 pos { get { return new Vector2(Mathf.Round(m_pos.x), Mathf.Round(m_pos.y)); } set { if(!m_frozen) m_pos = value;Emit();} }
        public int mapX { get { return (int)(pos.x * 100); } }
        public int mapY { get { return (int)(pos.y * 100); } }
        /// <summary>
        /// Unlike pos, returns the stored value without rounding.
        /// </summary>
        public Vector2 floatPos { get { return m_pos; } set { if(!m_frozen)m_pos = value; Emit(); } }
        public void Rotate() { rotation = !rotation; Emit(); }
        void Emit() { if (OnEvent != null) OnEvent(new BuildingModel.Event(this)); }
        /// <summary>
        /// Uses the lower variant when BuildingModel.isLower is set and ForcedHighGraphics was not
        /// called.
        /// </summary>
        public AssetLocation stillBaseAsset { get { return def.GetBaseAsset(false, rotation, 0, BuildingModel.isLower && !m_higher, 0, 0, 0); } }
        public AssetLocation stillMaterialAsset { get { return def.GetMaterialAsset(false, rotation, 0, BuildingModel.isLower && !m_higher, false); } }
        public AssetLocation baseAsset { get { return m_completed ? def.GetBaseAsset(true, rotation, 0, BuildingModel.isLower && !m_higher, 0, 0, 0) : stillBaseAsset; } }
        public AssetLocation materialAsset { get { return m_completed ? def.GetMaterialAsset(true, rotation, 0, BuildingModel.isLower && !m_higher, false) : stillMaterialAsset; } }
        public bool IsPlacable { get { return m_isPlacable; } }
        public void SetPlacable(bool placable) { m_isPlacable = placable; Emit(); }
        /// <summary>
        /// Once set there is no way to clear it.
        /// </summary>
        public bool forceFloating { get; private set; }
        public void SetForceFloating()
        {
            forceFloating = true;
        }

        public bool visible { get { return true; } }

        public bool isConnectedToRoad
        {
            get
            {
                return m_isConnectedRoad;
            }
            set
            {
                m_isConnectedRoad = value;
                Emit();
            }
        }
    }
}
