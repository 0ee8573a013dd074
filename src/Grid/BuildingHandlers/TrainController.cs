/*
 * Runs a single mob train for a railway depot building. When the depot is available and reaches at
 * least two stoppable stations, it spawns a MobTrain, registers it with the Trains registry and
 * sends it from station to station. Routing lives in m_currentStation and m_stopStations, and
 * GetNextPath picks the nearest station not yet visited. Each OnStopStation callback from the mob
 * may apply a boost and then asks for the next leg. Building events rebuild or remove the train
 * when the rail network changes, and also toggle a social-exchange button above the building.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using President.Models;
using President.Models.Defs;
using President.Models.Skills;

namespace President.Grid.BuildingHandlers
{
    public class TrainController : BuildingHandler
    {
        /// <summary>
        /// The spawned train, or null when none is running; DeleteTrain resets it to null.
        /// </summary>
        MobTrain m_mob;

        PrefabHolder<GameObject> m_buttonInstance;

        /// <summary>
        /// Set to the depot in CreateTrain, then holds the station the train is heading to, which
        /// is the station it stands at when OnStopStation fires.
        /// </summary>
        BuildingModel m_currentStation;

        /// <summary>
        /// Stations still left to visit in the current round; GetNextPath removes each chosen one
        /// and refills the list once none remain reachable.
        /// </summary>
        List<BuildingModel> m_stopStations = new List<BuildingModel>();

        /// <summary>
        /// Train data read from the depot's station settings; OnStopStation uses it for the
        /// capacity check and the boost.
        /// </summary>
        TrainDef train
        {
            get { return building.buildingModel.station.train; }
        }

        Rails rails
        {
            get { return building.buildingModel.parent.rails; }
        }

        [Serializable]
        public class Params
        {
            [SerializeField]
            public GameObject socialExchangeButton;
        }

        public override bool IsCapableFor(IBuildingModel model)
        {
            // Not attached while the session is layouting, so no train spawns during layout; nor
            // to a temporary building (one being placed), which has no station or parent to read.
            return model is BuildingModel && model.def.passiveSkills.OfType<RailwayDepotPassiveSkill>().Any() && !Session.current.isLayouting;
        }

        public override void Initialize(IBuildingModel model)
        {
            UpdateTrain(model);

            var ui = parameters.trainController.socialExchangeButton;

            // The setup callback hooks each created button to HandleButton and passes it to Setup
            // with building.balloonRoot and a z offset of -100.
            m_buttonInstance = new PrefabHolder<GameObject>(ui, (instance) => {
                instance.GetComponentInChildren<Button>().InjectHandler(HandleButton);
                instance.transform.Setup(building.balloonRoot, new Vector3(0, 0, -100));
            }, null);
        }

        public void HandleButton()
        {
            // Hides the button before opening the exchange screen; OnUpdateBuilding shows it again
            // only while the request and level conditions still hold.
            m_buttonInstance.SetActive(false);
            GameUI.Instance.ShowExchange();
        }

        public override void OnUpdateBuilding(BuildingModel.Event evt)
        {
            if (evt.type == BuildingModel.EventType.TRAIN_CHANGE)
            {
                // The train is removed outright here; the UpdateTrain call at the end builds a new
                // one if the depot still qualifies.
                DeleteTrain();
            }

            bool show = false;

            if (building.buildingModel.def.isSocialExchange && Session.current.hasExchangeRequest)
            {
                var passive = building.buildingModel.availablePassiveSkills.OfType<SocialExchangePassiveSkill>().FirstOrDefault();

                // Shown once the user's level id has reached the skill's unlock level: with an
                // unlock level of 5, level 5 shows it and level 4 does not.
                if (passive != null && Session.current.user.level.id >= passive.exchageParam.unlockLevel)
                {
                    show = true;
                }
            }

            m_buttonInstance.SetActive(show);

            UpdateTrain(building.model);
        }

        protected override void OnReleaseImpl()
        {
            m_buttonInstance.SafeSetActive(false);

            if (m_mob != null)
            {
                DeleteTrain();
            }
        }


        static bool IsActiveTrain(BuildingModel model)
        {
            // Active means the depot is available and more than one connected station is
            // stoppable, so a single stoppable neighbour spawns nothing.
            return
                model.available &&
                model.connectedStations.Count(c => c.isStoppableStation) > 1;
        }

        /// <summary>
        /// Maps the mob's current movement segment, when it is a RailPath, to the rail node at its
        /// grid position and returns that node's building; any missing step gives null.
        /// </summary>
        BuildingModel GetCurrentBuilding()
        {
            // 目的地が解体・消滅して消えた場合
            if(m_mob == null)
            {
                return null;
            }

            var path = m_mob.movement.Current as RailPath;

            if (path == null)
            {
                return null;
            }

            var node = building.buildingModel.parent.rails.Get(path.GetGridPosition());

            if (node == null)
            {
                return null;
            }

            return node.building;
        }

        void UpdateTrain(IBuildingModel model)
        {
            var bModel = model as BuildingModel;

            if (bModel == null)
            {
                return;
            }

            if (m_mob == null)
            {
                if (IsActiveTrain(bModel))
                {
                    CreateTrain();
                }
            }
            else
            {
                // 駅が無くなった場合及び到着駅が変更された場合列車を消す
                if (!IsActiveTrain(bModel))
                {
                    DeleteTrain();
                }
                else if (!rails.IsConnected(bModel, m_currentStation))
                {
                    // Reached when the destination is no longer connected to the depot: the old
                    // train is dropped and a fresh one is planned from the depot.
                    DeleteTrain();

                    if (IsActiveTrain(bModel))
                    {
                        CreateTrain();
                    }
                }
            }
        }


        IEnumerable<BuildingModel> GetStoppable(IEnumerable<BuildingModel> src)
        {
            // Leaves out the station the train stands at or heads to, so a leg never starts and
            // ends at the same station.
            return src.Where(s => s != m_currentStation && s.isStoppableStation);
        }

        void CreateTrain()
        {
            // Set to the depot first so GetStoppable leaves the depot itself out of the first
            // round of destinations.
            m_currentStation = building.buildingModel;

            // 到着場合に消すための目的地の候補
            m_stopStations = GetStoppable(building.buildingModel.connectedStations).ToList();

            var path = GetNextPath(building.buildingModel);

            // そもそも目的地が無い
            if (path == null)
            {
                return;
            }

            // The prefab is loaded and instantiated only after a first leg has been found.
            var e = Resources.Load("MapCharacter/MobTrain");

            var obj = (GameObject)GameObject.Instantiate(e);

            var mob = obj.GetComponent<MobTrain>();

            // 初期化に失敗した場合オブジェクトを削除
            if (!mob.Initialize(building.buildingModel, path))
            {
                GameObject.Destroy(mob.gameObject);
            }

            mob.transform.parent = transform;
            // The mob calls back into OnStopStation at each station, and that callback drives the
            // rest of the route.
            mob.OnStopStation += OnStopStation;

            // Registering applies the registry's current show or hide state to the new train.
            Singleton<Trains>.I.Add(mob);

            m_mob = mob;
        }

        void DeleteTrain()
        {
            // 初期化に失敗したものが入ることも
            if (m_mob == null)
            {
                return;
            }

            GameObject.Destroy(m_mob.gameObject);
            // Also drops it from the shared registry, so GetClosedPath and ShowTrains no longer
            // see it.
            Singleton<Trains>.I.Remove(m_mob);
            m_mob = null;
        }

        void OnStopStation()
        {
            // The boost applies only in the player's own city in single play, while rerouting
            // below happens in any session.
            if (Session.current.isMyCityAndSinglePlay)
            {
                // 乗れるか
                if (m_currentStation.IsBoostableFromTrain())
                {
                    if (train.GetCapacity(m_currentStation) > 0)
                    {
                        // Applies the train's effect to the station with an amount of 1 per stop,
                        // only when the train's capacity there is above zero.
                        Session.current.user.FasterFromTrain(m_currentStation, train, 1);
                    }
                }
            }

            UpdatePath();
        }

        void UpdatePath()
        {
            // m_currentStation is now the station just reached, so the next leg starts from it.
            var path = GetNextPath(m_currentStation);

            // A route that cannot be traced over the rail deletes the train too.
            if (path == null || m_mob == null || !m_mob.UpdatePath(path))
            {
                DeleteTrain();
            }
        }

        Dictionary<BuildingModel, List<BuildingModel>> GetPaths(BuildingModel current, IEnumerable<BuildingModel> targets)
        {
            var list = new Dictionary<BuildingModel, List<BuildingModel>>();

            // Builds one entry per reachable target and skips targets with no rail path, so the
            // result may be empty.
            foreach (var target in targets.ToList())
            {
                List<BuildingModel> stationPath;

                // パスが取れないということは既に削除された道路を指していた
                if (!current.parent.rails.TryGetPath(current, target, out stationPath))
                {
                    continue;
                }

                // The path is current, then the intermediate rail buildings, then target; with two
                // buildings between them, Count is 4.
                var path = new List<BuildingModel>() { current };

                path.AddRange(stationPath);
                path.Add(target);

                list.Add(target, path);
            }

            return list;
        }

        List<BuildingModel> GetNextPath(BuildingModel current)
        {
            // Tries the stations left in this round first.
            var list = GetPaths(current, GetStoppable(m_stopStations));


            // 同じ目的地しかない場合は全部にする
            
            if( list.Count == 0)
            {
                // Refills from the stations connected to the current station, minus the current
                // one, which starts a new round.
                m_stopStations = GetStoppable(current.connectedStations).ToList();
                list = GetPaths(current, m_stopStations);
            }
            
            // Keeps only targets that had a path, which drops unreachable ones from the round.
            m_stopStations = list.Keys.ToList();


            // 到着場合に消すための目的地の候補
            // ソートでランダムにするよりも巡回するようにした方が良さそうなのでこっちの方式へ

            if (list.Count == 0)
            {
                return null;
            }

            // Picks the shortest leg. With remaining path counts A=5, B=3 and C=3, min is 3 and
            // the first entry with that count, B or C, becomes the destination and leaves the
            // round.
            var min = list.Min(n => n.Value.Count);

            var target = list.First(n => n.Value.Count == min);

            m_stopStations.Remove(target.Key);
            m_currentStation = target.Key;

            return target.Value;
        }
    }
}
