/*
 * Defines a condition that is met once a given area's people count reaches a threshold, reporting
 * progress as 0 or 1 against a target of 1. Deserialize fills the area id and threshold from a
 * dictionary, plus any base-class fields that are present, and GetCurrentValue looks the area up
 * in the current session each time it is called.
 */
using UnityEngine;
using President.Models;
using President.Models.Defs;
using Message;

namespace President.Models {
[StaticSerializable]
[SubClass(ConditionType.PEOPLE_IN_THE_AREA)]
public class PeopleInTheAreaCondition: TargetUserCondtion, IStaticSerializable {

	[SerializableField("area")]
	protected XorInt m_area;

	[SerializableField("people")]
	protected XorLong m_people;

	public PeopleInTheAreaCondition() { }

	static DicKey __m_area = new DicKey("area");
	static DicKey __m_people = new DicKey("people");

	static DicKey __id = new DicKey("id");
	static DicKey __m_value = new DicKey("value");
	static DicKey __incrementable = new DicKey("incrementable");
	static DicKey __description = new DicKey("desc");
	static DicKey __progress = new DicKey("prog");

	/// <summary>
	/// The "area" and "people" keys are read with Push, so they must be present; the remaining keys
	/// use TryPush, which leaves an inherited field unchanged when its key is absent.
	/// </summary>
	void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic) {
		IDeserializationRoot __cur;
		__cur = dic.Push(__m_area);
		m_area = new XorInt(__cur.intValue, ctx); 
		dic.Pop();
		__cur = dic.Push(__m_people);
		m_people = (XorLong)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), __cur); 
		dic.Pop();

		if(dic.TryPush(__id)) { __cur = dic; id = __cur.intValue; dic.Pop(); }
		if(dic.TryPush(__m_value)) { __cur = dic; m_value = (XorLong)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), __cur); dic.Pop(); }
		if(dic.TryPush(__incrementable)) { __cur = dic; incrementable = __cur.boolValue; dic.Pop(); }
		if(dic.TryPush(__description)) { __cur = dic; description = __cur.isString ? __cur.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), __cur); dic.Pop(); }
		if(dic.TryPush(__progress)) { __cur = dic; progress = __cur.isString ? __cur.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), __cur); dic.Pop(); }
	}

	public int area {
		get { return m_area; }
	}

	public long people {
		get { return m_people; }
	}

	public override string GetDescription() {
		return string.Format(GameString.GetString (Common_msg.MISSION_TRIGGER_PEOPLE_IN_THE_AREA), Session.current.areas.GetByAreaId(this.area).def.name, this.people);
	}

	/// <summary>
	/// Returns 0 when no area matches the id or its count is below the threshold; with a threshold
	/// of 500, an area with 499 people gives 0 and one with 500 gives 1.
	/// </summary>
	public override long GetCurrentValue(UserModel user) {
		if(Session.current.areas.GetByAreaId(m_area) == null) {
			return 0;
		}
		if(Session.current.areas.GetByAreaId(m_area).people < m_people) {
			return 0;
		}
		return 1;
	}

	public override long GetTargetValue() {
		return 1;
	}

}
}
