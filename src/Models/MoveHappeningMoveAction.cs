using UnityEngine;

namespace President.Models
{
    /// <summary>
    /// 怪獣移動
    /// The monster steps into the next cell (x, y), fixed when the action is made. Buildings it
    /// walks over are handled by the model (MoveHappeningModel.Move).
    /// </summary>
    [PresidentAction(ActionType.Happening_movableMoved, "怪獣移動")]
    [MultiPlayAction(false)]
    public class MoveHappeningMoveAction : PresidentAction
    {
        [SerializableField("userHappeningId")]
        protected int m_userHappeningId;

        [SerializableField("x")]
        protected int m_x;

        [SerializableField("y")]
        protected int m_y;

        public MoveHappeningMoveAction()
        {
        }

        public MoveHappeningMoveAction(MoveHappeningModel happening, Vector2 cell)
        {
            m_userHappeningId = happening.userHappeningId;
            m_x = (int)cell.x;
            m_y = (int)cell.y;
        }

        public override bool PrepareImpl(UserModel user)
        {
            var happening = MoveHappeningActionUtil.Get(currentSession, m_userHappeningId);
            if (happening == null || IsLocked(happening))
            {
                return false;
            }
            Lock(happening);
            return true;
        }

        public override bool ExecuteImpl(UserModel user)
        {
            var happening = MoveHappeningActionUtil.Get(currentSession, m_userHappeningId);
            if (happening != null)
            {
                happening.Move(time, m_x, m_y);
            }
            currentSession.SetDirty();
            return true;
        }
    }

    static class MoveHappeningMoveActionExtensions
    {
        /// <summary>
        /// Moves the monster one cell on. A monster that has reached its target leaves the city
        /// instead (MoveHappeningFailedAction).
        /// </summary>
        public static PresidentAction MonsterMove(this IHasUserExecutor user, MoveHappeningModel happening)
        {
            // Called when the step is due, so pos is the next cell.
            var pos = happening.pos;
            var cell = new Vector2(Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y));
            var target = happening.targetPos;
            var passed = happening.moveDirection.x < 0 ? cell.x <= target.x
                : happening.moveDirection.x > 0 ? cell.x >= target.x
                : happening.moveDirection.y > 0 ? cell.y >= target.y
                : cell.y <= target.y;
            if (passed)
            {
                return user.Execute(new MoveHappeningFailedAction(happening));
            }
            return user.Execute(new MoveHappeningMoveAction(happening, cell));
        }
    }
}
