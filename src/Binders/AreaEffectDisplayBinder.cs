/*
 * Compares a bound building's current stats with its base parameters and shows the differences
 * through the AreaEffectDisplay on this object. Refresh builds three parallel lists with one entry
 * per changed stat: its display type, its amount, and its item, which is null when no item
 * applies. It hands these lists to Show. When nothing differs, or the building is missing or
 * unavailable, it deactivates the object instead, and it reports the energy and coin stats as a
 * change from 100 percent of the base value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Models;
using President.Models.Defs;
using President.Models.Skills;
using AreaEffectDisplayType = AreaEffectDisplay.Type;

namespace President.Binders
{
    public class AreaEffectDisplayBinder : Binder
    {
        [SerializeField] protected string m_buidling;
        private AreaEffectDisplay m_effect;
        /// <summary>
        /// Shared by every instance. Each Refresh that reaches one of its ending branches resets it
        /// to zero, so it only climbs when a Refresh stops partway through an exception. Once 15
        /// calls in a row have ended that way, later calls return early without updating anything
        /// until a missing or unavailable building resets it.
        /// </summary>
        public static int m_counter = 0;

        public override IEnumerable<string> GetTargets()
        {
            yield return m_buidling;
        }

        protected override void AwakeImpl()
        {
            m_effect = GetComponent<AreaEffectDisplay>();
        }

        public override void Refresh()
        {
            var value = GetValue(m_buidling);
            var building = value as BuildingModel;

            // A missing or unavailable building hides the display and also resets the shared
            // counter.
            if (building == null || !building.available)
            {
                m_counter = 0;
                gameObject.SetActive(false);
                return;
            }

            m_counter += 1;
            if(m_counter > 15)
            {
                return;
            }

            var types = new List<AreaEffectDisplayType>();
            var amount = new List<long>();
            var itemDefs = new List<ItemDef>();

			// 収容可能人数
			var cap = building.buildingParam.GetPeopleCapacity();
			var currentCap = building.GetCurrentPeopleCapacity();
			if(cap != currentCap)
			{
				types.Add(AreaEffectDisplayType.PEOPLE_CAPACITY);
				// Capacity and people supply are reported as raw differences, so a base capacity
				// of 10 and a current capacity of 12 give 2.
				amount.Add(currentCap - cap);
				itemDefs.Add(null);
			}

            var people = building.buildingParam.GetPeople();
            var myPeopleCapacity = building.GetPeopleSupply();
            
            if(people != myPeopleCapacity)
            {
                types.Add(AreaEffectDisplayType.SUPPORT_PEOPLE);
                amount.Add(myPeopleCapacity - people);    
                itemDefs.Add(null);
            }
            
            var waterNeed = building.buildingParam.GetWater();
            var myWater = building.water;
            
            // Water and electricity differences are skipped for a building with any
            // InnerAreaEnergyPassiveSkill, and also when the base need is zero, which keeps the
            // division below from using zero.
            if (waterNeed != myWater && !building.availablePassiveSkills.OfType<InnerAreaEnergyPassiveSkill>().Any())
            {
                if (waterNeed > 0)
                {
                    types.Add(AreaEffectDisplayType.WATER);
                    // Reported as a percent change: a need of 10 with 12 supplied gives 12 * 100 /
                    // 10 - 100 = 20, and the cast drops any fraction.
                    amount.Add((long)(((myWater) * 100.0f / waterNeed) - 100));
                    itemDefs.Add(null);
                }
            }

            var electricityNeed = building.buildingParam.GetElectricity();
            var myElectricity = building.electricity;

            if(electricityNeed != myElectricity && !building.availablePassiveSkills.OfType<InnerAreaEnergyPassiveSkill>().Any())
            {
                if (electricityNeed > 0)
                {
                    types.Add(AreaEffectDisplayType.ELECTRICITY);
                    amount.Add((long)(((myElectricity) * 100.0f / electricityNeed) - 100));
                    itemDefs.Add(null);
                }
            }

            var requiredWater = building.buildingParam.GetNeedWater();
            var myRequiredWater = building.usedWater;

            if (requiredWater != myRequiredWater)
            {
                if (requiredWater > 0)
                {
                    types.Add(AreaEffectDisplayType.NEED_WATER);
                    // Uses the same percent form as water, here for the amount the building uses
                    // against its base requirement.
                    amount.Add((long)((myRequiredWater * 100.0f / requiredWater) - 100));
                    itemDefs.Add(null);
                }
            }

            var requiredElectricity = building.buildingParam.GetNeedElectricity();
            var myRequiredElectricity = building.usedElectricity;

            if (requiredElectricity != myRequiredElectricity)
            {
                if (requiredElectricity > 0)
                {
                    types.Add(AreaEffectDisplayType.NEED_ELECTRICITY);
                    amount.Add((long)((myRequiredElectricity * 100.0f / requiredElectricity) - 100));
                    itemDefs.Add(null);
                }
            }

            var coinBase = building.GetBaseIncreaseCoin();
            var coin = building.GetIncreaseCoin();

            if (!coinBase.Equals(coin))
            {
                // Only a positive base coin income is reported, so the percent form never divides
                // by zero or a negative base.
                if (coinBase > 0.0f)
                {
                    types.Add(AreaEffectDisplayType.COIN);
                    amount.Add(Round.ToInt((coin * 100.0f / coinBase) - 100));
                    itemDefs.Add(null);
                }
            }

            // Only the first generated-item definition is checked. Its amount is the change
            // GetAmountOfChangeItem reports for that item's base count, and a zero change is not
            // shown.
            var generateItem = BuildingGenerateItemDef.Get(building.buildingParam).FirstOrDefault();
            if (generateItem != null) {
                var itemAmount = building.GetAmountOfChangeItem(generateItem.count);
                if (itemAmount != 0)
                {
                    types.Add(AreaEffectDisplayType.ITEM);
                    amount.Add(itemAmount);
                    itemDefs.Add(generateItem.item);
                }
            }

            var productItemDefs = BuildingProductItemDef.Get(building.buildingParam).ToList();
            if (productItemDefs.Any())
            {
                var rate = building.GetAmountOfChangeProductItemRate();
                // The product rate is read as a percent: a rate of 130 adds one entry of 30 per
                // product item, while rates of 100 or below add nothing.
                if (rate > 100)
                {
                    foreach (var def in productItemDefs)
                    {
                        types.Add(AreaEffectDisplayType.PRODUCT);
                        amount.Add(rate - 100);
                        itemDefs.Add(def.item);
                    }
                }
            }

            var default_effectRange = building.buildingParam.GetEffectRange();


            var effectRange = building.effectRange;
            // Only the difference in x is reported, even when the ranges also differ in other
            // components.
            if (!Equals(default_effectRange, effectRange))
            {
                types.Add(AreaEffectDisplayType.EFFECT_RANGE);
                amount.Add((long)(effectRange.x - default_effectRange.x));
                itemDefs.Add(null);
            }


            // Show receives the three lists index-aligned, so every branch above must add to all
            // three together.
            if (types.Count > 0)
            {
                m_counter = 0;
                gameObject.SetActive(true);
                m_effect.Show(types, amount, itemDefs);
            }
            else
            {
                m_counter = 0;
                gameObject.SetActive(false);
            }
        }
    }
}
