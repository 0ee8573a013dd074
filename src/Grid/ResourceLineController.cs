/*
 * Draws electricity and water line effects on road and bridge tiles that have a parent. On each
 * update it either takes an effect from facade.effects and sets its four corner values from the
 * model's temporary transmit data, or discards the effect when that data is absent. This handler
 * holds both effects and returns them to facade.effects on release or destroy.
 */
using System;
using President.Models;
using UnityEngine;

namespace President.Grid
{
    public class ResourceLineController : BuildingHandler
    {
        ResourceLineEffect m_electricity;
        ResourceLineEffect m_water;

        public override void OnUpdateBuilding(BuildingModel.Event evt)
        {
			var model = evt.source as BuildingModel;
			if (model == null)
			{
				return;
			}

            if ((model.IsRoad() || model.IsBridge()) && model.parent != null)
            {
                UpdateElectricity(model);
                UpdateWater(model);
                return;
            }
        }

        /// <summary>
        /// Returns whether cond holds. An existing effect is reused and re-parented, so repeated
        /// updates never acquire a second one. After Discard the ref field is nulled, so the next
        /// true condition acquires a new effect.
        /// </summary>
        bool AcquireOrDiscard(GridEffects.Type type, ref ResourceLineEffect effect, Func<bool> cond)
        {
            if (cond())
            {
                if (!effect)
                {
                    effect = facade.effects.Acquire<ResourceLineEffect>(type);
                }
                effect.transform.parent = this.transform;
                // Places the effect one unit along -z from this tile's origin.
                effect.transform.localPosition = Vector3.back;
                return true;
            }
            else
            {
                if (effect)
                {
                    facade.effects.Discard(effect);
                    effect = null;
                }
                return false;
            }
        }

        void UpdateElectricity(BuildingModel model)
        {
            // temporaryTransmitElectricity converts to bool for the condition; its ul, ur, bl and
            // br values then set the effect's corners.
            if (AcquireOrDiscard(GridEffects.Type.ELECTRICITY_LINE_EFFECT, ref m_electricity, () => model.temporaryTransmitElectricity))
            {
                var rep = model.temporaryTransmitElectricity;
                m_electricity.Set(rep.ul, rep.ur, rep.bl, rep.br);
            }
        }

        void UpdateWater(BuildingModel model)
        {
            // Same flow as electricity, driven by temporaryTransmitWater and the water line
            // effect.
            if (AcquireOrDiscard(GridEffects.Type.WATER_LINE_EFFECT, ref m_water, () => model.temporaryTransmitWater))
            {
                var rep = model.temporaryTransmitWater;
                m_water.Set(rep.ul, rep.ur, rep.bl, rep.br);
            }
        }

        void OnDestroy()
        {
            if (m_electricity)
            {
                facade.effects.Discard(m_electricity);
                m_electricity = null;
            }
            if (m_water)
            {
                facade.effects.Discard(m_water);
                m_water = null;
            }
        }

        protected override void OnReleaseImpl()
        {
            OnDestroy();
        }
    }
}
