// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms(.GameCenter): a local player who signs in when asked;
// what is reported or shown is printed.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	/// <summary>The sign-in stand-in: id and name from PLAYER_ID / PLAYER_NAME (defaults "local_player" / "Player").
	/// Set <see cref="allowSignIn"/> false to make sign-in fail.</summary>
	public class LocalPlayer : ILocalUser
	{
		public static bool allowSignIn = true;

		public string id { get { return Setting("PLAYER_ID", "local_player"); } }
		public string userName { get { return Setting("PLAYER_NAME", "Player"); } }
		public bool authenticated { get; private set; }

		static string Setting(string name, string dflt)
		{
			string v = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(v) ? dflt : v;
		}

		/// <summary>Signs in at once; the answer comes on the next frame, as from a service.</summary>
		public void Authenticate(Action<bool> callback)
		{
			bool ok = allowSignIn;
			authenticated = ok;
			Console.WriteLine(ok ? "[Social] signed in as " + userName + " (" + id + ")" : "[Social] sign-in refused");
			if (callback != null) EngineHost.Post(() => callback(ok));
		}
	}

	public class LocalSocialPlatform : ISocialPlatform
	{
		readonly LocalPlayer m_user = new LocalPlayer();

		/// <summary>Achievement progress and best scores reported, by id / board.</summary>
		public readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
		public readonly Dictionary<string, long> scores = new Dictionary<string, long>();

		public ILocalUser localUser { get { return m_user; } }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool ok = m_user.authenticated;
			if (ok) achievements[achievementID] = progress;
			Console.WriteLine("[Social] achievement " + achievementID + " " + progress + "%" + (ok ? "" : " (not signed in)"));
			if (callback != null) EngineHost.Post(() => callback(ok));
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			bool ok = m_user.authenticated;
			long best;
			if (ok && (!scores.TryGetValue(board, out best) || score > best)) scores[board] = score;
			Console.WriteLine("[Social] score " + score + " on " + board + (ok ? "" : " (not signed in)"));
			if (callback != null) EngineHost.Post(() => callback(ok));
		}

		public void ShowAchievementsUI()
		{
			Console.WriteLine("[Social] achievements shown:" + (achievements.Count == 0 ? " none" : ""));
			foreach (var kv in achievements) Console.WriteLine("[Social]   " + kv.Key + " " + kv.Value + "%");
		}

		public void ShowLeaderboardUI()
		{
			Console.WriteLine("[Social] leaderboard shown:" + (scores.Count == 0 ? " none" : ""));
			foreach (var kv in scores) Console.WriteLine("[Social]   " + kv.Key + " " + kv.Value);
		}
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	/// <summary>Only declared so that the namespace exists (GCManager imports it).</summary>
	public class GameCenterPlatform
	{
	}
}

namespace UnityEngine
{
	public static class Social
	{
		/// <summary>The platform the calls go to; a plug-in may replace it.</summary>
		public static ISocialPlatform Active { get; set; } = new LocalSocialPlatform();

		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
	}
}
