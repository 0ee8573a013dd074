/*
 * Polymorphic event payloads chosen by a type string in the serialized data. The SuperClass
 * attribute ties that string to EventTriggerType, and each SubClass attribute binds one subclass
 * to one trigger value. Invoke lets a caller fire an event without knowing its kind. Each capture
 * subclass emits its own UserModel event type with itself as the argument, while NoneTargetData
 * does nothing. Subclasses for single captures carry a target id and an event id, and those for
 * completed sets carry a file name and rewards.
 */
namespace President.Models
{
    using System.Collections.Generic;

    [SuperClass(typeof (EventTriggerType), "type", SuperClassAttribute.Type.STRING)]
    public abstract class TargetData
    {
        /// <summary>
        /// Each subclass decides what firing means for the given user; the base class holds no
        /// data.
        /// </summary>
        public abstract void Invoke(UserModel user);
    }

    [SubClass(EventTriggerType.NONE)]
    public class NoneTargetData : TargetData
    {
        /// <summary>
        /// Lets NONE triggers go through the same Invoke call as the others with no effect.
        /// </summary>
        public override void Invoke(UserModel user)
        {
            // do no thing!
        }
    }

    [SubClass(EventTriggerType.CAPTURE_FIRST)]
    public class CaptureFirstTargetData : TargetData
    {
        [SerializableField("targetId")]
        protected int m_targetId = 1;
        [SerializableField("captureEventId")]
        [TemporaryOptional]
        protected int m_eventId = 1;

        public int targetId
        {
            get { return m_targetId; }
        }

        public int eventId
        {
            get { return m_eventId; }
        }

        public override void Invoke(UserModel user)
        {
            // Passes itself as the event argument, so listeners can read targetId and eventId.
            user.Emit(UserModel.EventType.CAPTURE_FIRST, this);
        }
    }

    [SubClass(EventTriggerType.CAPTURE_AMOUNT)]
    public class CaptureAmountTargetData : TargetData
    {
        [SerializableField("targetId")]
        protected int m_targetId;
        [SerializableField("captureEventId")]
        [TemporaryOptional]
        protected int m_eventId = 1;

        public int targetId
        {
            get { return m_targetId; }
        }

        public int eventId
        {
            get { return m_eventId; }
        }

        public override void Invoke(UserModel user)
        {
            // Same pattern as CAPTURE_FIRST, emitted under CAPTURE_AMOUNT.
            user.Emit(UserModel.EventType.CAPTURE_AMOUNT, this);
        }
    }

    [SubClass(EventTriggerType.CAPTURE_EVOLUTION)]
    public class CaptureEvolutionTargetData : TargetData
    {
        [SerializableField("targetId")]
        protected int m_targetId;
        [SerializableField("captureEventId")]
        [TemporaryOptional]
        protected int m_eventId = 1;

        public int targetId
        {
            get { return m_targetId; }
        }

        public int eventId
        {
            get { return m_eventId; }
        }

        public override void Invoke(UserModel user)
        {
            user.Emit(UserModel.EventType.CAPTURE_EVOLUTION, this);
        }
    }

    [SubClass(EventTriggerType.CAPTURE_GENRE_COMPLETE)]
    public class CaptureGenreCompleteTargetData : TargetData
    {
        /// <summary>
        /// fileName and rewards come from the payload, and this class only relays them to listeners
        /// through Invoke.
        /// </summary>
        [SerializableField("fileName")]
        protected string m_fileName;
        [SerializableField("reward")]
        protected List<Reward> m_rewards;

        public string fileName
        {
            get { return m_fileName; }
        }

        public List<Reward> rewards
        {
            get { return m_rewards; }
        }

        public override void Invoke(UserModel user)
        {
            // Listeners receive this instance, so they can read fileName and rewards.
            user.Emit(UserModel.EventType.CAPTURE_GENRE_COMPLETE, this);
        }
    }

    [SubClass(EventTriggerType.CAPTURE_ALL_COMPLETE)]
    public class CaptureAllCompleteTargetData : TargetData
    {
        [SerializableField("fileName")]
        protected string m_fileName;
        [SerializableField("reward")]
        protected List<Reward> m_rewards;

        public string fileName
        {
            get { return m_fileName; }
        }

        public List<Reward> rewards
        {
            get { return m_rewards; }
        }


        public override void Invoke(UserModel user)
        {
            user.Emit(UserModel.EventType.CAPTURE_ALL_COMPLETE, this);
        }
    }
}
