/*
 * Holds one weighted appearance option for a home mob: the selection weight and the movement type.
 */
using President.Models.Defs;

namespace President.Models
{
    /// <summary>
    /// homeモブの見た目
    /// </summary>
    public class MobSettingModel
    {
        [TemporaryOptional]
        [SerializableField("rate", "この設定が反映されるWeight")]
        protected XorInt m_rate;

        [SerializableField("action", "モブの動き")]
        protected MobActionType m_action;

        public int rate { get { return m_rate; } }
        public MobActionType action { get { return m_action; } }
    }
}
