/*
 * Keeps the user's mini missions in a collection and also in missionsAll, keyed by each mission's
 * data id. The add and remove hooks keep that dictionary in step with the collection. Initialize
 * must run first: it stores the user, subscribes to the user's events and runs each existing
 * element through Create. After that, every user event except INITIALIZE calls TryFinish, which
 * asks the user to finish each mission that reports itself ready.
 */
using System.Collections.Generic;
using System.Linq;

namespace President.Models
{
    public class MiniMissions : CollectionManager<MiniMissionModel>
    {
        public Dictionary<int, MiniMissionModel> missionsAll = new Dictionary<int, MiniMissionModel>();

        static Logger logger = new Logger("ingame.miniMission");

        public UserModel user { get; private set; }

        public void Initialize(UserModel user)
        {
            this.user = user;
            user.OnEvent += OnUserPropertyChanged;

            missionsAll = new Dictionary<int, MiniMissionModel>();

            // Iterates a copy of elements, so the loop is not enumerating the collection that
            // Create adds into.
            var missionCopy = new List<MiniMissionModel>(elements);

            foreach (var m in missionCopy)
            {
                Create(m);
            }
        }

        protected override void OnAddElement(MiniMissionModel mission)
        {
            mission.parent = this;


            // Assigning by key means a later mission with the same data id replaces the earlier
            // one in the dictionary.
            missionsAll[mission.data.id] = mission;
        }

        protected override void OnRemoveElement(MiniMissionModel mission)
        {
            missionsAll.Remove(mission.data.id);
        }

        public void Create(MiniMissionModel mission)
        {
            Add(mission);
        }

        public bool IsFinished(MiniMissionModel mission)
        {
            // A mission counts as finished once a completing user has been set on it.
            return mission.user != null;
        }

        public MiniMissionModel GetUserMission(Apis.MultiPlay.MiniMissionModel master)
        {
            // The Dictionary indexer throws KeyNotFoundException when no mission with the master's
            // id is held.
            return missionsAll[master.id];
        }

        public void Finish(MiniMissionModel mission, Users.Ref completeUser)
        {
            mission.Finish(completeUser);

            user.Emit(UserModel.EventType.FINISH_MISSION, mission);
        }
        public void TryFinish()
        {
            // Works on a copy of the values, so missionsAll may change while missions are being
            // finished without breaking the enumeration.
            var missions = missionsAll.Values.ToArray();
            foreach (var miniMission in missions)
            {
                if (miniMission.IsReadyForFinish(user))
                {
                    user.FinishMiniMission(miniMission);
                }
            }
        }
        private void OnUserPropertyChanged(UserModel.Event evt)
        {
            switch (evt.type)
            {
                case UserModel.EventType.INITIALIZE:
                    break;
                default:
                    TryFinish();
                    break;
            }
        }
    }
}
