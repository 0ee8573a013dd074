/*
 * Fetches the list of bet multiplayer areas. If there are none it returns to InGameState;
 * otherwise it picks one with Choose and enters BetMultiLoginState for it.
 */
using UnityEngine;

using President.Models;
using President.Models.Defs;
using President.Models.Apis;
using President.ViewModels;

namespace President.App.MainStates
{
    public class BetMultiSelectState : PlayingState
    {
        BuildingModel m_model;

        public BetMultiSelectState()
        {
        }
        
        public void Setup(BuildingModel building)
        {
            m_model = building;
        }

        protected override void EnterImpl()
        {
            // The listed bet areas decide the login; see HandleResponse.
            ProcessApi(new ListBetMulti(), HandleResponse);
        }
        
        void HandleResponse(ListBetMulti.Response r)
        {
            // A null list and an empty list both count as having no area to join.
            if (r.ids.IsNullOrEmpty()) {
                Enter<InGameState>();
            } else {
                Enter<BetMultiLoginState>(s => s.Setup(r.ids.Choose()));
            }
        }

        protected override void LeaveImpl()
        {
        }
    }
}
