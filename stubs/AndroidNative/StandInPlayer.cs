// Stand-in for the signed-in Google account of the device: the local player's id and name come from the environment variables PLAYER_ID and PLAYER_NAME (defaults "local_player" / "Player").
using System;

internal static class StandInPlayer
{
	internal static string Id
	{
		get
		{
			string v = Environment.GetEnvironmentVariable("PLAYER_ID");
			return string.IsNullOrEmpty(v) ? "local_player" : v;
		}
	}

	internal static string Name
	{
		get
		{
			string v = Environment.GetEnvironmentVariable("PLAYER_NAME");
			return string.IsNullOrEmpty(v) ? "Player" : v;
		}
	}
}
