namespace President
{
	/// <summary>
	/// The compatibility version that game rules follow. A session sets it from its login
	/// (Update); a rule added in version v applies when IsCompatibleWith(v). Until a login sets it,
	/// it is this application's own compatibility version.
	/// </summary>
	public static class VersionContext
	{
		/// <summary>
		/// Version 100, from which the finish actions draw their lottery themselves.
		/// </summary>
		public const int S100 = 100;

		static int s_version = App.Env.compatibilityVersion;

		public static void Update(int compatibleVersion)
		{
			s_version = compatibleVersion;
		}

		public static bool IsCompatibleWith(int version)
		{
			return s_version >= version;
		}

		/// <summary>
		/// True when this application is new enough for data made at the given version.
		/// </summary>
		public static bool IsApplicationCompatibleWith(int version)
		{
			return App.Env.compatibilityVersion >= version;
		}
	}
}
