using President.Models.Defs;

namespace President.Tutorial.Defs
{
	/// <summary>
	/// Points an arrow at a mob of the given definition; the MobArrowReceipter of such a mob takes
	/// it.
	/// </summary>
	[Describe("矢印/モブ")]
	[SubClass(TutorialInstructionType.ARROW_ON_MOB)]
	public class ArrowOnMobInstruction : ArrowInstruction
	{
		[SerializableField("mobId")]
		private Def<MobDef>.Ref m_mob;

		public MobDef mob
		{
			get { return m_mob.Value; }
		}
	}
}
