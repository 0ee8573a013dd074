namespace President.Grid
{
	/// <summary>
	/// Timing of a skill effect (a staff's option, StaffDef.option): start is the delay in
	/// seconds before the effect appears, stay how many seconds it stays before it is removed.
	/// </summary>
	public class SkillFXOption
	{
		[SerializableField("start"), Optional]
		public float start;

		[SerializableField("stay"), Optional]
		public float stay;
	}
}
