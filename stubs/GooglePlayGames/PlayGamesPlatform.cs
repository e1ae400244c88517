// Stand-in for Google's Play Games plugin (GooglePlayGames.PlayGamesPlatform, BasicApi.PlayGamesClientConfiguration): sign-in goes through UnityEngine.Social's local user; the player id is that local user's.
using System;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration
	{
		public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();

		public class Builder
		{
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}
}

namespace GooglePlayGames
{
	using GooglePlayGames.BasicApi;

	public class PlayGamesPlatform
	{
		private static PlayGamesPlatform _instance;
		private static PlayGamesClientConfiguration _configuration = PlayGamesClientConfiguration.DefaultConfiguration;

		private PlayGamesPlatform(PlayGamesClientConfiguration configuration)
		{
			Configuration = configuration;
		}

		public PlayGamesClientConfiguration Configuration { get; private set; }

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (_instance == null) _instance = new PlayGamesPlatform(_configuration);
				return _instance;
			}
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			_configuration = configuration;
			_instance = new PlayGamesPlatform(configuration);
			Log("initialized");
		}

		/// <summary>
		/// Unlike the plugin, whose Activate makes this platform Social.Active, this only logs and
		/// returns the instance; Social keeps its own active platform.
		/// </summary>
		public static PlayGamesPlatform Activate()
		{
			Log("activated");
			return Instance;
		}

		/// <summary>The signed-in player's id, or "0" while nobody is signed in.</summary>
		public string GetUserId()
		{
			return Social.localUser != null && Social.localUser.authenticated ? Social.localUser.id : "0";
		}

		private static void Log(string message)
		{
			if (DebugLogEnabled) Console.WriteLine("[PlayGames] " + message);
		}
	}
}
