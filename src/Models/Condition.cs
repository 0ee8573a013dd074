using System;

namespace President.Models
{
	/// <summary>
	/// 조건 타입
	/// </summary>
	[SuperClassAttribute(typeof(ConditionType), "type", SuperClassAttribute.Type.STRING)]
	public abstract class Condition : IValidatable
	{
		public static Logger logger = new Logger("ingame.mission");
		
		/// <summary>
		/// 조건 타입별 고유 아이디
		/// </summary>
		/// <remarks>
		/// 빌딩의 경우 건물아이디, 영웅의 경우 영웅아이디가 들어간다.
		/// 그외는 의미가 없다.
		/// </remarks>
		[OptionalAttribute(notNull = true)]
		[SerializableFieldAttribute("id")]
		public int id;

		/// <summary>
		/// 조건 타입별 값
		/// </summary>
		/// <remarks>
		/// 빌딩의 경우 레벨, 영웅의 경우 레벨, 별조각에서는 갯수 등.
		/// 그 외에는 의미가 없으므로 1을 입력할 것. 예를 들어 사령관저 타입의 경우 1레벨, 1채만 완성하면 된다.
		/// </remarks>
		public long value { get { return m_value; } }
		
		/// <summary>
		/// Defaults to 1, so a condition without "value" works as a pass/fail check with a target
		/// of 1.
		/// </summary>
		[OptionalAttribute]
		[SerializableFieldAttribute("value")]
		protected XorLong m_value = 1;
		
		[OptionalAttribute]
		[SerializableFieldAttribute("incrementable")]
		public bool incrementable = false;
		
		[OptionalAttribute]
		[SerializableFieldAttribute("desc")]
		public string description = string.Empty;
		
		[OptionalAttribute]
		[SerializableFieldAttribute("prog")]
		public string progress = string.Empty;
		
		
		public virtual long GetTargetValue()
		{
			return value;
		}
		
		/// <summary>
		/// 값에 따라 달라질 수 있는 조건의 설명
		/// </summary>
		public string GetDesc()
		{
			// A desc from data overrides the generated text. Null or empty falls back to
			// GetDescription.
			return string.IsNullOrEmpty(description) ? GetDescription() : description;
		}
		
		/// <summary>
		/// 중간 진행 정보 제공
		/// </summary>
		public string GetProgressDesc(MissionModel mission)
		{
			if(string.IsNullOrEmpty(progress))
			{
				return GetProgressDescription(mission);
			}
			else
			{
				// The prog text is a format string whose {0} is the remaining count. Example:
				// target 10 and progress 7 gives 3. Negative progress counts as 0, giving 10.
				// Progress 12 gives -2, which is clamped to 0.
				long needCount = GetTargetValue() - Math.Max(0, mission.GetProgress(this).value);
				
				return string.Format(progress, Math.Max(0, needCount));
			}
		}
		
		/// <summary>
		/// 조건의 진행정도
		/// </summary>
		public virtual void Progress(object param, MissionConditionProgressModel model) {}
		/// <summary>
		/// By default only incrementable conditions accept progress.
		/// </summary>
		public virtual bool CanProgress(object param) { return incrementable; }
		
		/// <summary>
		/// 조건문의 설명
		/// </summary>
		public virtual string GetDescription() 				{ return string.Empty; }
		/// <summary>
		/// 패시브 스킬 데이터 설명
		/// </summary>
		public virtual string GetSkillDescription() 		{ return string.Empty; }
		public virtual string GetProgressDescription(MissionModel mission)	{ return string.Empty; }
		public virtual SpriteRepresentation GetIcon() 		{ return null; }
		
		public virtual void Validate()
		{
		}
		
		/// <summary>
		/// 조건이 성립되는 상황인지
		/// </summary>
		public virtual bool IsEffected(BuildingModel self, BuildingModel target)
		{
			return false;
		}
	}
	
	/// <summary>
	/// 대상에 대한 조건
	/// </summary>
	public abstract class Condition<T> : Condition
	{
		/// <summary>
		/// 현재 처리된 quest의 progress에게 해당 조건의 값이 만족되었는지로 조회한다
		/// </summary>
		public bool IsValid(T model, MissionConditionProgressModel progress) {
			// An incrementable condition with a progress model is judged by accumulated progress,
			// not current state. Without a valid start value it is never met.
			if (incrementable && progress != null) {
				if (!progress.hasValidStartValue) {
					return false;
				}

				return progress.value >= GetTargetValue();
			}
			else {
				return GetCurrentValue(model) >= GetTargetValue();
			}
		}
		
		/// <summary>
		/// current progress에 대한 확인 없이 현재 상황만으로 조건이 만족되었는지 확인한다
		/// </summary>
		public bool IsValidWithoutProgress(T model) {
			// Passing null forces the current-state comparison, even for incrementable conditions.
			return IsValid(model, null);
		}

		/// <summary>
		/// 현재 조건의 값
		/// </summary>
		public abstract long GetCurrentValue(T model);
	}

	/// <summary>
	/// Base for the checks that read UserModel. The name is spelled as in code.
	/// </summary>
	public abstract class TargetUserCondtion : Condition<UserModel>
	{
	}
}
