// Stand-in helper (no engine counterpart): puts the static state of the values/services stand-ins back to a fresh start.
namespace UnityEngine
{
	internal static class ValuesState
	{
		/// <summary>For EngineHost.Reset: input, screen, IMGUI labels, sign-in, PlayerPrefs cache.</summary>
		internal static void Reset()
		{
			Input.acceleration = new Vector3(0f, 0f, -1f);
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			Screen.fullScreen = true;
			GUI.ClearLabels();
			UnityEngine.SocialPlatforms.LocalPlayer.allowSignIn = true;
			Social.Active = new UnityEngine.SocialPlatforms.LocalSocialPlatform();
			PlayerPrefs.Reload();
		}
	}
}
