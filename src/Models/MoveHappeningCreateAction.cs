using System.Linq;

namespace President.Models
{
    /// <summary>
    /// 怪獣出現
    /// A reserved monster happening appears at the edge of the city. Where it stands comes from
    /// the reservation (CreateMonsterStatus), so every client puts it in the same place.
    /// </summary>
    [PresidentAction(ActionType.Happening_movableCreate, "怪獣出現")]
    [MultiPlayAction(false)]
    public class MoveHappeningCreateAction : PresidentAction
    {
        [SerializableField("userHappeningId")]
        protected int m_userHappeningId;

        public MoveHappeningCreateAction()
        {
        }

        public MoveHappeningCreateAction(HappeningReservedModel reserve)
        {
            m_userHappeningId = reserve.userHappeningId;
        }

        HappeningReservedModel GetReserve()
        {
            return currentSession.reservedHappenings.FirstOrDefault(x => x.userHappeningId == m_userHappeningId);
        }

        public override bool PrepareImpl(UserModel user)
        {
            // Refused without the reservation; otherwise it stays locked until the action ends.
            var reserve = GetReserve();
            if (reserve == null)
            {
                return false;
            }
            Lock(reserve);
            return true;
        }

        public override bool ExecuteImpl(UserModel user)
        {
            var reserve = GetReserve();
            if (reserve == null)
            {
                currentSession.SetDirty();
                return true;
            }

            // The reservation is used up even when it turns out not to be a monster.
            currentSession.reservedHappenings.Remove(reserve);

            var status = reserve.CreateMonsterStatus();
            if (status != null)
            {
                status.hp = reserve.happening.hp;
                status.lastMovedAt = time;

                var happening = new MoveHappeningModel(reserve.happening, time, reserve.userHappeningId, reserve.rewards, reserve.friendReward, status);
                currentSession.happenings.Add(happening);
                happening.Appear();

                user.area.happenedAt = time;
            }

            currentSession.SetDirty();
            return true;
        }
    }

    static class MoveHappeningCreateActionExtensions
    {
        public static MoveHappeningCreateAction MonsterCreate(this IHasUserExecutor user, HappeningReservedModel reserve)
        {
            return user.Execute(new MoveHappeningCreateAction(reserve));
        }
    }
}
