/*
 * Placeholder skill for the DUMMY type that reports no effect and is never active. It describes
 * itself with a version-error message, and on Invoke it offers a link to the store.
 */
using UnityEngine;

using President.App;
using President.Models;
using President.Models.Defs;

namespace President.Models.Skills
{
	using President.Models;

	[SubClass(SkillType.DUMMY), StaticSerializable]
	public class DummyBuildingActiveSkill : BuildingActiveSkill, IStaticSerializable
	{
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			ObjSerializer.DeserializeFields(ctx, this, dic);
		}

		protected override string GetDescription()
		{
			return GameString.GetString(Message.Common_msg.VERSION_ERROR_ACTIVE_SKILL);
		}
		
		public override bool HasEffect(UserModel user, BuildingModel building)
		{
			return false;
		}
		
		public override void Invoke(UserModel user, BuildingModel building)
		{
			var message = GameString.GetString(Message.Common_msg.VERSION_ERROR_ACTIVE_SKILL_UPDATE);
			GameUI.Instance.ShowConfirmPanel(message,
				() =>
				{
					Application.OpenURL(Env.StoreUrl);
				},
				()=>
            	{
			});
			// Runs right after the panel is shown and outside both callbacks, so
			// PrepareActiveSkill happens whichever button is picked.
			building.PrepareActiveSkill();
		}
		
		public override bool IsActive()
		{
			return false;
		}
	}
}
