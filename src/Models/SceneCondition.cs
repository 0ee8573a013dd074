/*
 * Condition met once the user has finished the scene whose id is value and no tutorial is
 * processing. Deserialize loads the shared fields from optional keys. The scene property looks up
 * the definition on each access, and GetCurrentValue turns the two checks into 1 or 0 against a
 * fixed target of 1.
 */
using UnityEngine;
using President.Models.Defs;
using President.Tutorial;

namespace President.Models {
	[SubClassAttribute(ConditionType.SCENE)]
	[StaticSerializableAttribute]
	public class SceneCondition : TargetUserCondtion, IStaticSerializable {
		public SceneCondition(){}
		
		private static DicKey __id = new DicKey("id");
		private static DicKey __m_value = new DicKey("value");
		private static DicKey __incrementable = new DicKey("incrementable");
		private static DicKey __description = new DicKey("desc");
		private static DicKey __progress = new DicKey("prog");
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic) {
			IDeserializationRoot __temp_value;
			if (dic.TryPush(__id)) {
				__temp_value = dic;
				id = __temp_value.intValue;
				dic.Pop();
			}
			if (dic.TryPush(__m_value)) {
				__temp_value = dic; 
				m_value = (XorLong) ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), __temp_value);
				dic.Pop();
			}
			if (dic.TryPush(__incrementable)) {
				__temp_value = dic;
				incrementable = __temp_value.boolValue;
				dic.Pop();
			}
			if (dic.TryPush(__description)) {
				__temp_value = dic;
				description = (__temp_value.isString) ? __temp_value.stringValue : (string) ObjSerializer.DeserializeImpl(ctx, typeof(string), __temp_value);
				dic.Pop();
			}
			if (dic.TryPush(__progress)) {
				__temp_value = dic;
				progress = (__temp_value.isString) ? __temp_value.stringValue : (string) ObjSerializer.DeserializeImpl(ctx, typeof(string), __temp_value);
				dic.Pop();
			}
		}

		public SceneDef scene {
			// Looked up again on every read through Get, with value narrowed to int as the scene
			// id.
			get { return Def<SceneDef>.Get((int)value); }
		}

		public override long GetCurrentValue(UserModel user) {
			// Both parts must hold: a finished scene still gives 0 while the tutorial controller
			// reports processing.
			return scene.IsFinish(user) && !SingletonBehaviour<TutorialController>.Instance.processing ? 1 : 0;
		}

		public override long GetTargetValue() {
			return 1;
		}
	}
}
