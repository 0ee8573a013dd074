/*
 * Describes a building for info panels from an IHasBuildingParameter: a classifier picks one
 * category by a fixed order of checks, and description formats a localized summary for that
 * category, while the other properties expose raw values such as people, coin, electricity, water
 * and level. Set can swap in new data after construction; only a few members guard against null
 * data, and the rest read m_parameter directly.
 */
using System.Collections.Generic;
using System.Linq;
using Message;
using President.Models;
using President.Models.Defs;
using President.Views;

namespace President.ViewModels
{
    public class BuildingDescriptionViewModel : ViewModel
    {
        /// <summary>
        /// Exposed to the view as integers through itemType, from NONE = 0 to OTHER = 8, so
        /// reordering changes those values.
        /// </summary>
        enum Type
        {
            NONE,
            HOUSE,
            BUSINESS,
            PRODUCE,
            GENERATE,
            PARK,
            ELECTRICITY,
            WATER,
            OTHER,
        }

        protected Models.Defs.BuildingDef m_def;
        protected IHasBuildingParameter m_parameter;

        public BuildingDescriptionViewModel(ViewModel vm, IHasBuildingParameter data) : base(vm)
        {
            Set(data);
        }

        public void Set(IHasBuildingParameter data)
        {
            // Null data leaves m_def null, which classifies as NONE and gives an empty name and
            // description.
            m_def = (data == null) ? null : data.buildingParam.building;
            m_parameter = data;
        }

        /// <summary>
        /// The order decides overlaps: a building with both product and generate items is PRODUCE,
        /// and a nonzero people value, negative too, gives PARK only when no supplier check
        /// matched. This private method shares its name with object.GetType, and the parameterless
        /// calls inside the class go to it.
        /// </summary>
        Type GetType()
        {
            if(m_def == null) { return Type.NONE; }
            if (m_parameter.HasProductItem()) { return Type.PRODUCE; }
            if (m_parameter.HasGenerateItem()) { return Type.GENERATE; }
            if (m_parameter.IsPeopleSupplier()) { return Type.HOUSE; }
            if (m_parameter.IsCoinSupplier()) { return Type.BUSINESS; }
            if (m_parameter.IsElectricitySupplier()) { return Type.ELECTRICITY; }
            if (m_parameter.IsWaterSupplier()) { return Type.WATER; }
            if (m_parameter.GetPeople() != 0) { return Type.PARK; }
            return Type.OTHER;
        }

        public int itemType
        {
            get { return (int)GetType(); }
        }

        public string name
        {
            get { return m_def != null ? m_def.name : string.Empty; }
        }

        public string description
        {
            get
            {
                // PRODUCE and NONE have no case and fall to the empty string; produced items
                // appear through produceItemIcons instead.
                switch (GetType())
                {
                    case Type.HOUSE:
                        return string.Format(GameString.GetString(Common_msg.STORE_INFO_HOUSE_FORMAT), m_parameter.GetPeopleCapacity().ToString("N0"));
                    case Type.BUSINESS:
                        // Coins per minute from total coins over the refill time, e.g. 600 coins
                        // over 30 minutes gives 20, followed by the total with thousands
                        // separators.
                        return string.Format(GameString.GetString(Common_msg.STORE_INFO_BUSINESS_FORMAT), Round.ToInt(m_parameter.GetIncreaseCoin() / m_parameter.GetIncreaseTime().TotalMinutes), m_parameter.GetIncreaseCoin().ToString("N0"));
                    case Type.GENERATE:
                        var item = m_parameter.GetGenerateItem();
                        return string.Format(GameString.GetString(Common_msg.STORE_INFO_PRODUCT_FORMAT), TimeFormatter.FormatTimeSpanForBuildingCategoryInfo(item.time), item.count.ToString("N0"));
                    case Type.PARK:
                        return people;
                    case Type.ELECTRICITY:
                        return string.Format(GameString.GetString(Common_msg.STORE_INFO_ELECTRIC_FORMAT), m_parameter.GetElectricity().ToString("N0"));
                    case Type.WATER:
                        return string.Format(GameString.GetString(Common_msg.STORE_INFO_WATER_FORMAT), m_parameter.GetWater().ToString("N0"));
                    case Type.OTHER:
                        // Only OTHER shows the definition's own description text.
                        return m_def.description;
                    default:
                        return string.Empty;
                }
            }
        }

        public string coinPerMin
        {
            get
            {
                var totalTime = m_parameter.GetIncreaseTime().TotalMinutes;
                var totalCapacity = m_parameter.GetIncreaseCoin();
                // Math.Round with default settings rounds midpoints to even, e.g. 2.5 to 2 and 3.5
                // to 4.
                return ((int)System.Math.Round(totalCapacity / totalTime)).ToString();
            }
        }

        public int maxCoin
        {
            get
            {
                return Round.ToInt(m_parameter.GetIncreaseCoin());
            }
        }

        public SpriteRepresentation generateItemIcon
        {
            get
            {
                if (m_def == null) { return null; }

                var generateItem = m_parameter.GetGenerateItem();
                if (generateItem == null) { return null; }
                return generateItem.item.icon;
            }
        }

        /// <summary>
        /// An iterator, so GetProductItems runs only when the result is enumerated; with no
        /// definition it yields an empty sequence.
        /// </summary>
        public IEnumerable<SpriteRepresentation> produceItemIcons
        {
            get
            {
                if (m_def == null) { yield break; }

                foreach (var productItem in m_parameter.GetProductItems())
                {
                    yield return productItem.item.icon;
                }
            }
        }

        public string people
        {
            get
            {
                string format = GameString.GetString(Common_msg.BUILDING_IFNO_PEOPLE);
                // Sign-aware pattern: 1200 gives "+1,200", -5 gives "-5" and 0 gives "±0".
                string num = m_parameter.GetPeople().ToString("+#,0;-#,0;±0");
                return string.Format(format, num);
            }
        }

        public bool isPositivePeople
        {
            // Zero counts as positive.
            get { return m_parameter.GetPeople() >= 0; }
        }

        public int peopleCapacity
        {
            get { return m_parameter.GetPeopleCapacity(); }
        }

        public string coin
        {
            get { return Round.ToInt(m_parameter.GetIncreaseCoinPerMin()) + ""; }
        }
        

        public int coinCapacity
        {
            get { return Round.ToInt(m_parameter.GetIncreaseCoin()); }
        }

        public int generateNum
        {
            // Count of the first generated item, or 0 when there is none.
            get { var result = m_parameter.GetGenerateItems().FirstOrDefault(); return result == null ? 0 : result.count; }
        }

        public int electricity
        {
            get { return m_parameter.GetElectricity(); }
        }

        public int needElectricity
        {
            get { return m_parameter.GetNeedElectricity(); }
        }

        public int water
        {
            get { return m_parameter.GetWater(); }
        }

        public int needWater
        {
            get { return m_parameter.GetNeedWater(); }
        }

        public string needPowerDesc
        {
            // Guarded by m_def, unlike the raw value properties, so null data gives an empty
            // string.
            get { return m_def == null ? string.Empty : string.Format(GameString.GetString(Common_msg.BUILDING_INFO_REQ_ELECTRIC_FORMAT), m_parameter.GetNeedElectricity()); }
        }

        public string needWaterDesc
        {
            get { return m_def == null ? string.Empty : string.Format(GameString.GetString(Common_msg.BUILDING_INFO_REQ_WATER_FORMAT), m_parameter.GetNeedWater()); }
        }

        public string level
        {
            get { return string.Format("{0}/{1}", m_parameter.GetLevel(), m_parameter.GetMaxLevel()); }
        }

        public bool isLevelMax
        {
            get { return m_parameter.GetLevel() == m_parameter.GetMaxLevel(); }
        }

        public void OnInfo()
        {
            // Opens the info window panel with a new view model over the same parameter.
            InfoWindowViewModel impl = new InfoWindowViewModel(m_parameter);
            PanelManager.Instance.Show<BasicPanel>("InfoWindowPanel", impl);
        }
    }
}
