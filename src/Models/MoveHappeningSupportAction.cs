/*
 * Records a support action against a happening, identified by its user happening id.
 * MonsterSupport builds the action and returns the result of UserActionExecutions.Execute.
 */
using UnityEngine;
using Message;

namespace President.Models
{
    [PresidentAction(ActionType.Happening_movableSupport, "怪獣攻撃")]
    [MultiPlayAction(false)]
    public class MoveHappeningSupportAction : PresidentAction
    {
        [SerializableField("userHappeningId")]
        protected int m_userHappeningId;

        [SerializableField("reduceValue")]
        protected int m_reduceValue;

        [SerializableField("attackValue")]
        protected int m_attackValue;

        public MoveHappeningSupportAction()
        {
        }

        public MoveHappeningSupportAction(HappeningModel happening)
        {
            // Only the happening's id is copied; the reduce and attack values keep their defaults
            // of zero in this constructor.
            this.m_userHappeningId = happening.userHappeningId;
        }

    }

    public static class MoveHappeningSupportActionExtensions
    {
        public static MoveHappeningSupportAction MonsterSupport(this IHasUserExecutor user, HappeningModel happening)
        {
            var act = new MoveHappeningSupportAction(happening);
            return UserActionExecutions.Execute(user, act);
        }
    }

}
