/*
 * Sends an emergency vehicle to a building that has a supported happening and recalls it when the
 * happening ends. On a building event it builds a route and instantiates the fire truck, ambulance
 * or police car that matches the happening def. It then starts FinishRescue, which polls every 0.1
 * seconds and sends the vehicle back. CharaInstance holds this handler's single vehicle: no new
 * vehicle spawns while it is set, and release or destroy removes it.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using President.Models;
using President.Models.Defs;

namespace President.Grid
{
    public class RescueController : BuildingHandler
    {
        [System.Serializable]
        public class Params
        {
            [SerializeField] public CharaEmergencyDrive fireTruck;
            [SerializeField] public CharaEmergencyDrive policeCar;
            [SerializeField] public CharaEmergencyDrive ambulance;
        }

        CharaEmergencyDrive CharaInstance = null;

        List<Vector2> CalculateRoute()
        {
            List<Vector2> retval = new List<Vector2>();
            
            return retval;
        }

        public override void OnUpdateBuilding(BuildingModel.Event evt)
        {
			var model = evt.source as BuildingModel;
			if (model == null)
			{
				return;
			}

            // One vehicle at a time: any new happening is ignored until FinishRescue clears
            // CharaInstance.
            if (model.happening != null && model.happening.supported && CharaInstance == null)
            {
                var building = GridFacade.Instance.Retrieve(model);
                var spriteRect = building.spriteRect;
                // The pivot is the sprite centre raised by 40 units, at z -100. For example, a
                // 200x100 sprite gives (100, 90, -100).
                Vector3 pivot = new Vector3(spriteRect.width / 2f, spriteRect.height / 2f + 40f, -100);

                var path = GetRoute(evt.type);
                // With no route no vehicle spawns, and a later event tries again.
                if (path.Count == 0)
                    return;

                var CharaPrefab = GetRescuePrefab(model.happening);
                CharaInstance = UnityUtils.Instantiate(CharaPrefab);
                CharaInstance.transform.parent = GridFacade.Instance.transform;
                CharaInstance.transform.localScale = Vector3.one;
                CharaInstance.transform.localRotation = Quaternion.identity;
                CharaInstance.Initialize(path, building.transform.position, pivot);

				SoundManager.Instance.PlaySE("028_e_emergency");
                // Stopping earlier coroutines leaves a single FinishRescue watching the vehicle.
                StopAllCoroutines();
                StartCoroutine(FinishRescue());
            }
        }

        List<Vector2> GetRoute(BuildingModel.EventType type)
        {
            
			var model = building.buildingModel;
            List<Vector2> path = new List<Vector2>();

            // A happening last updated more than 10 seconds ago gets a one-step route to the first
            // neighbouring road. A fresher one is routed along roads from the first active skill
            // building of the same user or team that can rescue this happening type.
            if (TimeProvider.time - model.happening.lastUpdatedAt > System.TimeSpan.FromSeconds(10))
            {
                var area = model.GetArea().GetNeighborings();
                var buildings = facade.session.buildings.Map(area).Where(x => x.isRoad);

                if (!buildings.Any())
                {
                    // Empty path when no road borders the building.
                    return path;
                }
                
                path = new List<Vector2>();
                path.Add(buildings.First().pos);
            }
            else
            {
                var buildings = facade.session.buildings;
                var targetBuilding = buildings.activeSkillBuildings.GetAll().Where(x => x.user.IsSameUserOrTeam(model.user)).Where(x => x.IsRescuableHappening(model.happening.type)).FirstOrDefault();
                List<BuildingModel> outPath = null;
                // If TryGetPath fails, the path stays empty and no vehicle is sent.
                if (buildings.roads.TryGetPath(targetBuilding, model, out outPath))
                {
                    path = outPath.Select(x => x.pos).ToList();
                }
            }

            return path;
        }

        IEnumerator FinishRescue()
        {
            var model = building.buildingModel;
            while (true)
            {
                // The loop ends once the happening is gone, completable or no longer supported,
                // and a vehicle exists.
                if ((model.happening == null || model.happening.isCompletable || !model.happening.supported) && (CharaInstance != null))
                {
                    break;
                }
                yield return new WaitForSeconds(0.1f);
            }
            // The vehicle is handed to MoveBack and forgotten here, so a later happening can spawn
            // another.
            CharaInstance.MoveBack();
            CharaInstance = null;
        }

        void OnDestroy()
        {
            // Unity's overloaded boolean check also skips a vehicle whose object was already
            // destroyed.
            if (CharaInstance)
            {
                Destroy(CharaInstance.gameObject);
                CharaInstance = null;
            }
        }

        CharaEmergencyDrive GetRescuePrefab(HappeningModel model)
        {
            if (model.def is FireHappeningDef)
            {
                return parameters.rescueController.fireTruck;
            }
            else if (model.def is DiseaseHappeningDef)
            {
                return parameters.rescueController.ambulance;
            }
            else if (model.def is CrimeHappeningDef)
            {
                return parameters.rescueController.policeCar;
            }
            else
            {
                // A happening whose def is not fire, disease or crime makes OnUpdateBuilding
                // throw.
                throw new System.InvalidOperationException("unknown happening");
            }
        }

        protected override void OnReleaseImpl()
        {
            OnDestroy();
        }
    }
}
