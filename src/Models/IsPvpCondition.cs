/*
 * Session-state conditions in which each class reads a flag from the current session, not from the
 * passed user, and returns the base class's value when the flag matches and 0 otherwise; the room
 * id condition instead always yields 1. Both city conditions exclude multiplayer sessions, so in a
 * multiplayer session neither can hold, and outside one exactly one of them holds.
 */
namespace President.Models
{
	[SubClass(ConditionType.IS_MULTI)]
	[StaticSerializable]
	public class IsPvpCondition : TargetUserCondtion, IStaticSerializable {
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
			// Reads Session.current rather than the user argument, so the result reflects
			// whichever session is active when the condition is evaluated.
			return Session.current.isMulti ? value : 0;
		}
	}

	[SubClass(ConditionType.IS_PSEUDO)]
	[StaticSerializable]
	public class IsPseudoCondition : TargetUserCondtion, IStaticSerializable {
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
			// Same pattern as the multiplayer check, keyed on the isPseudo flag.
			return Session.current.isPseudo ? value : 0;
		}
	}

	[SubClass(ConditionType.IS_MYCITY)]
	[StaticSerializable]
	public class IsMyCityCondition : TargetUserCondtion, IStaticSerializable {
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
			// Fails in any multiplayer session even if the city flag is set; for example isMulti
			// false and isMyCity true yields value.
			return (Session.current.isMulti || ! Session.current.isMyCity) ? 0 : value;
		}
	}

	[SubClass(ConditionType.IS_OTHERCITY)]
	[StaticSerializable]
	public class IsOtherCityCondition : TargetUserCondtion, IStaticSerializable {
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
			// Mirror of the own-city check: holds only outside multiplayer and only when the city
			// flag is false.
			return (Session.current.isMulti || Session.current.isMyCity) ? 0 : value;
		}
	}
	
	[SubClass(ConditionType.TUTORIAL_MULTI_ROOM_ID)]
	[StaticSerializable]
	public class TutorialMultiRoomIdCondition : TargetUserCondtion, IStaticSerializable {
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
			// Ignores session state, the user and the configured value, so this condition reports
			// 1 whenever it is evaluated.
			return 1;
		}
	}
} // namespace President.Models
