/*
 * Lets the user convert stored buildings into rewards: plus, minus and slider handlers set how
 * many to convert, and the convert button checks item storage, then building storage, before
 * asking for confirmation. In a multi session the reward list drops gold, battle point and metal
 * bar rewards, and any storage overflow aborts with an alert; otherwise overflow is collected into
 * a list passed along with the conversion. On confirmation each reward is animated from the GUI
 * camera and OnConvert is raised with the building, the count and the overflow list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Message;
using President.Models;
using President.Views;
using UnityEngine;

namespace President.ViewModels
{
    public class BuildingConvertViewModel : ViewModel
    {
        private StorageBuildingModel m_model;
        private UserModel m_user;
        private int m_convertCount = 1;

        /// <summary>
        /// Starts as an empty handler, so raising it with no subscribers does nothing.
        /// </summary>
        public event Action<StorageBuildingModel, int, List<Reward>> OnConvert = (b, i, l) => { };

        public BuildingConvertViewModel(StorageBuildingModel building, UserModel user)
        {
            m_model = building;
            m_user = user;
        }

        /// <summary>
        /// Rebuilt on every read; in a multi session a fresh filtered list is returned, otherwise
        /// the building's own list.
        /// </summary>
        private List<Reward> convertItems
        {
            get {
                if (Session.current.isMulti) {
                    return m_model.building.convertItems.Where(item => !(item is GoldReward || item is BattlePointReward || item.IsMetalBar())).ToList();
                }
                return m_model.building.convertItems;
            }
        }

        public bool isLevelMax
        {
            get
            {
                return m_model.building.level == m_model.building.GetMaxLevel();
            }
        }

        public string buildingLevel
        {
            get
            {
                return m_model.building.level + "/" + m_model.building.GetMaxLevel();
            }
        }

        public string buildingName
        {
            get
            {
                return m_model.building.building.name;
            }
        }

        public SpriteRepresentation buildingSprite
        {
            get
            {
                return m_model.building.building.icon;
            }
        }

        public IEnumerable<BuildingConvertItemViewModel> items
        {
            get
            {
                // Only the first four rewards get view models, each built with the current
                // conversion count.
                return convertItems.Select(m => new BuildingConvertItemViewModel(m, m_convertCount, m_user)).Take(4);
            }
        }

        public int buildingCount
        {
            get
            {
                int buildingCount = (int)m_model.count;
                return buildingCount;
            }
        }

        public int convertCount
        {
            get
            {
                return m_convertCount;
            }
        }

        public float convertCountRatio
        {
            get
            {
                // Slider position, e.g. 3 of 12 stored gives 0.25; with zero stored the float
                // division yields infinity or NaN rather than an exception.
                return convertCount / (float)buildingCount;
            }
        }

        protected void OnClickPlus()
        {
            // Caps the count at the number stored; OnClickMinus floors it at 0.
            if (m_convertCount < (int)m_model.count)
            {
                m_convertCount++;
            }
            SetDirty();
        }

        protected void OnClickMinus()
        {
            if (m_convertCount > 0)
            {
                m_convertCount--;
            }
            SetDirty();
        }

        protected void OnSlideMove(object value)
        {
            // Expects a boxed float, since unboxing any other type throws, and scales it by the
            // stored count, e.g. 0.25 × 12 rounds to 3.
            m_convertCount = Mathf.RoundToInt((float)value * (int)m_model.count);
            SetDirty();
        }

        protected void OnClickConvertButton()
        {
            // A count of zero means nothing to convert, so the checks and confirmation are
            // skipped.
            if (m_convertCount <= 0 || convertItems == null)
            {
                return;
            }

            var toPresentReward = new List<Reward>();
            // Item storage is checked before building storage, and both append to the same
            // overflow list; each returns true only when a multi session has aborted with an
            // alert.
            if (CheckItemStorageCapacity(toPresentReward))
            {
                return;
            }
            if (CheckBuildingStorageCapacity(toPresentReward))
            {
                return;
            }
            ConvertStart(toPresentReward);
        }

        private bool CheckBuildingStorageCapacity(List<Reward> toPresentReward)
        {
            // Total buildings the conversion would add, from each building reward's per-user
            // amount times the count; excessAmount is how far that pushes storage past capacity.
            int willAmount = convertItems.Where(m => m is BuildingReward).Select(m => m.GetAmount(m_user)).Sum() * m_convertCount;
            int excessAmount = m_user.storageBuildings.GetCount() + willAmount - m_user.storageBuildings.capacity;
            if (excessAmount > 0)
            {
                if (Session.current.isMulti) {
                    var text = GameString.GetString(Common_msg.STORAGE_ALERT_LIMIT_ERROR);
                    GameUI.Instance.ShowAlertDialog(text, () => { });
                    return true;
                }
                // Assigns the excess to building rewards from the last one backwards, each portion
                // capped at that reward's value times the count, until the excess is used up.
                foreach (var reward in convertItems.OfType<BuildingReward>().Reverse())
                {
                    if (excessAmount > 0)
                    {
                        var r = new BuildingReward();
                        r.building = reward.building;
                        r.value = Math.Min(excessAmount, reward.value * m_convertCount);
                        toPresentReward.Add(r);
                        excessAmount -= r.value;
                    }
                }
            }
            return false;
        }

        private bool CheckItemStorageCapacity(List<Reward> toPresentReward)
        {
            int willAmount = convertItems.Where(m => m is ItemReward).Select(m => m.GetAmount(m_user)).Sum() * m_convertCount;
            int excessAmount = m_user.items.GetCount() + willAmount - m_user.items.capacity;
            if (excessAmount > 0)
            {
                if (Session.current.isMulti) {
                    var text = GameString.GetString(Common_msg.STORAGE_ALERT_LIMIT_ERROR);
                    GameUI.Instance.ShowAlertDialog(text, () => { });
                    return true;
                }
                // Same split as for buildings, e.g. 95 of 100 stored plus 12 incoming gives an
                // excess of 7; if the last item reward is 4 × 2 = 8, a reward of 7 is recorded and
                // the loop adds nothing more.
                foreach (var reward in convertItems.OfType<ItemReward>().Reverse())
                {
                    if (excessAmount > 0)
                    {
                        var r = new ItemReward();
                        r.item = reward.item;
                        r.value = Math.Min(excessAmount, reward.value * m_convertCount);
                        toPresentReward.Add(r);
                        excessAmount -= r.value;
                    }
                }
            }
            return false;
        }

        private void ConvertStart(List<Reward> toPresentReward)
        {
            PanelManager.Instance.Show<PanelGeneralConfirm>("GeneralConfirmPanel",
               (PanelGeneralConfirm p) =>
               {
                   p.message = GameString.GetString(Common_msg.CONFIRM_CONVERT_BUILDING);
                   p.OnOk += () =>
                   {
                       // convertItems and m_convertCount are read when OK is pressed, not when the
                       // dialog was opened.
                       foreach (var reward in convertItems)
                       {
                           var transform = GameUI.Instance.GUICamera.transform;
                           ExpStarController.I.AddReward(transform, reward, true);
                       }
                       OnConvert(m_model, m_convertCount, toPresentReward);
                   };
               });
        }
    }
}
