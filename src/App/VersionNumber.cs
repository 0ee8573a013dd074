/*
 * Named integer version thresholds, listed in non-decreasing order from 3 to 112. Each is a const,
 * so its value is copied into referencing code at compile time, and callers must be rebuilt when a
 * value changes.
 */
namespace President.App {
	///<summary>
	/// バージョン管理を容易にします
	///</summary>
	public static class VersionNumber {
		public const int AddHunt           		= 3;
		public const int ChangeEventPanelLotteryPoint   = 100;
		public const int ChangeActiveSkillTargetUser    = 101;
		public const int FixProductItemInsufficient     = 102;
		/// <summary>
		/// Shares 102 with the line above. 105, 107 and 108 are likewise shared by several names.
		/// </summary>
		public const int AnimalCaptureEvent             = 102;
		public const int ThankYou                       = 103;
		public const int DontUseGroundInfo              = 104;
		public const int EffectAddGenerateItemPassiveSkill = 105;
		public const int FriendHelp                     = 105;
		public const int PvPDeck                        = 106;
		public const int SplitWaterways                 = 107;
		public const int Layout                         = 107;
		public const int effectPassiveFever 			= 107;
		public const int TeamBattle                     = 107;
		public const int helpHunt                       = 108;
		public const int FirstTimeSkillBoost          	= 108;
		public const int ProductHQ                      = 111;
		public const int Fishing                        = 112;
	}
}
