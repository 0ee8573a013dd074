/*
 * Holds progress for one mission condition, keyed by the condition id, with -1 meaning no valid
 * start value. SetStartValue either starts counting from 0 or snapshots the user's current value,
 * and Counting adds increments on top. The shared NullProgress instance always reads 0 and ignores
 * counting.
 */
namespace President.Models
{
	[SuperClass(typeof(ConditionProgressType), "type", SuperClassAttribute.Type.STRING)]
	public class MissionConditionProgressModel
	{
        static Logger logger = new Logger( "ingame.mission" );

		[SerializableField("id")]
		public long id;
		[SerializableField("value")]
		protected XorLong m_value = 0;

		public MissionConditionProgressModel() { }
		public MissionConditionProgressModel(Condition src) {
			id = src.id;
		}

		/// <summary>
		/// One shared instance. Its getter always returns 0, even if the inherited setter writes to
		/// it.
		/// </summary>
		public static MissionConditionProgressModel NullProgress = new NullProgressModel();

		public virtual long value { get { return m_value; } protected set { m_value = value; } }
        
		public bool hasValidStartValue { get { return !(value == -1); } }

		/// <summary>
		/// Incrementable conditions count up from 0. Others store the condition's current value for
		/// the user as a baseline.
		/// </summary>
		public void SetStartValue(UserModel user, TargetUserCondtion src) {
            if ( src.incrementable )
                value = 0;
            else
			    value = src.GetCurrentValue(user);
		}
		public void Reset() {
			value = 0;
		}

		// 미션 조건에 대한 진행상황 변경
		virtual public void Counting(int addNum) {
            // An unset value of -1 is treated as 0, so Counting(3) from -1 gives 3 rather than 2.
            if ( value == -1 )
				value = 0;

			value += addNum;
		}

		private class NullProgressModel : MissionConditionProgressModel {
			public NullProgressModel() { }
			public override long value { get {
					return 0;
				}
			}
			public override void Counting(int addNum) { }
		}
	}
}
