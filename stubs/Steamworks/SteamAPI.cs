// Stand-in for Steamworks.NET (Steam client API): nothing is sent anywhere; Init succeeds only if the driver says a Steam client runs (none does by default), and stats live in memory.
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamAPI
	{
		// no Steam client on these machines; a test may pretend one runs
		public static bool ClientRunning;

		internal static bool s_Initialized;

		public static bool Init()
		{
			s_Initialized = ClientRunning;
			return s_Initialized;
		}

		public static void Shutdown() { s_Initialized = false; }
	}

	public static class SteamUserStats
	{
		static readonly HashSet<string> s_Achieved = new HashSet<string>();

		public static bool RequestCurrentStats() { return SteamAPI.s_Initialized; }

		public static bool SetAchievement(string name)
		{
			if (!SteamAPI.s_Initialized)
				return false;
			s_Achieved.Add(name);
			return true;
		}

		public static bool GetAchievement(string name, out bool achieved)
		{
			achieved = SteamAPI.s_Initialized && s_Achieved.Contains(name);
			return SteamAPI.s_Initialized;
		}

		public static bool ResetAllStats(bool achievementsToo)
		{
			if (!SteamAPI.s_Initialized)
				return false;
			if (achievementsToo)
				s_Achieved.Clear();
			return true;
		}

		public static bool StoreStats() { return SteamAPI.s_Initialized; }
	}
}
