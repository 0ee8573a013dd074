/*
 * Conditions on app-level state: one compares the main state machine's current state class with a
 * class named in data, and two report whether the current session has an active hunt. Each returns
 * a 1 or 0 flag rather than the base class's value.
 */
using System;
using President.App;
using President.App.MainStates;

namespace President.Models
{
	[SubClass(ConditionType.MAIN_STATE)]
	[StaticSerializable]
	public class MainStateCondition : TargetUserCondtion, IStaticSerializable {
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic) {
			ObjSerializer.DeserializeFields(ctx, this, dic);
		}


		[SerializableField("state")]
		protected string	m_name;

		public string name { get { return m_name; } }

		public override string GetDescription()
		{
			return string.Empty;
		}

		public override SpriteRepresentation GetIcon()
		{
			return SpriteRepresentation.UI("CB_UI_Icon_Present01_A_001");
		}

		public override long GetCurrentValue(UserModel user)
		{
			// The data string is a bare class name that is prefixed with the MainStates namespace
			// before lookup, so the data holds only the last part of the full type name.
			Type	targetClass = TypeExtensions.GetType("President.App.MainStates." + name);
			var current = Main.Instance.GetCurrentState();
			// Compares exact runtime types, so a state that subclasses the target class does not
			// match.
			return (current.GetType() != targetClass) ? 0 : 1;
		}
	}

	[SubClass(ConditionType.HAS_HUNT)]
	[StaticSerializable]
	public class HasHuntCondition : TargetUserCondtion, IStaticSerializable {
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic) {
			ObjSerializer.DeserializeFields(ctx, this, dic);
		}

	  public override string GetDescription()
	  {
	  	return string.Empty;
	  }

		public override SpriteRepresentation GetIcon()
		{
			return SpriteRepresentation.UI("CB_UI_Icon_Present01_A_001");
		}

		public override long GetCurrentValue(UserModel user)
		{
			// A null hunt is treated as no hunt, so the condition fails instead of reading
			// isActive.
			if (Session.current.hunt == null) return 0;
			return Session.current.hunt.isActive ? 1 : 0;
		}
	}

	[StaticSerializable]
	[SubClass(ConditionType.HAS_NOT_HUNT)]
	public class HasNotHuntCondition : TargetUserCondtion, IStaticSerializable {
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic) {
			ObjSerializer.DeserializeFields(ctx, this, dic);
		}

	  public override string GetDescription()
	  {
	  	return string.Empty;
	  }

		public override SpriteRepresentation GetIcon()
		{
			return SpriteRepresentation.UI("CB_UI_Icon_Present01_A_001");
		}

		public override long GetCurrentValue(UserModel user)
		{
			// Inverse of the hunt check: a null or inactive hunt yields 1.
			if (Session.current.hunt == null) return 1;
			return Session.current.hunt.isActive ? 0 : 1;
		}
	}
} // namespace President.Models
