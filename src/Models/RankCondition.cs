/*
 * Defines a condition whose target value is a level number. Descriptions translate that level into
 * a people count through its LevelDef, while progress is the user's current level. Deserialization
 * reads only optional base-class keys, so a dictionary missing all of them leaves every inherited
 * field as it was.
 */
using UnityEngine;
using System.Text;
using President.Models.Defs;
using Message;


namespace President.Models {
[StaticSerializable]
[SubClass(ConditionType.RANK)]
public class RankCondition : PeopleCondition, IStaticSerializable {
	public RankCondition() {}

	static DicKey __id = new DicKey("id");
	static DicKey __m_value = new DicKey("value");
	static DicKey __incrementable = new DicKey("incrementable");
	static DicKey __description = new DicKey("desc");
	static DicKey __progress = new DicKey("prog");

	void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic) {
		IDeserializationRoot __cur;
		if(dic.TryPush(__id)) { __cur = dic; id = __cur.intValue; dic.Pop(); }
		if(dic.TryPush(__m_value)) { __cur = dic; m_value = (XorLong)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), __cur); dic.Pop(); }
		if(dic.TryPush(__incrementable)) { __cur = dic; incrementable = __cur.boolValue; dic.Pop(); }
		if(dic.TryPush(__description)) { __cur = dic; description = __cur.isString ? __cur.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), __cur); dic.Pop(); }
		if(dic.TryPush(__progress)) { __cur = dic; progress = __cur.isString ? __cur.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), __cur); dic.Pop(); }
	}

	/// <summary>
	/// The target value is cast to int and used as a LevelDef id, so a target of 5 gives the people
	/// count from LevelDef 5; if no def has that id, 0 is returned.
	/// </summary>
	private long GetTargetPeople() {
		long targetLevel = GetTargetValue();
		long targetPeople = 0;
		if(Def<LevelDef>.Get((int)targetLevel) != null) {
			targetPeople = Def<LevelDef>.Get((int)targetLevel).GetTargetValue();
		}
		return targetPeople;
	}

	public override string GetDescription() {
		return string.Format(GameString.GetString (Common_msg.MISSION_TRIGGER_PEOPLE), GetTargetPeople());
	}
	public override string GetSkillDescription() {
		return string.Format(GameString.GetString(Common_msg.PASSIVESKILL_TRIGGER_PEOPLE), GetTargetPeople());

	}
	/// <summary>
	/// Returns the user's level, which is the same unit as the target level, not the people count
	/// shown in the descriptions.
	/// </summary>
	public override long GetCurrentValue(UserModel user) {
		return user.level.value;
	}
}
}
