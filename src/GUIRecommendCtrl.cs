using UnityEngine;

/// <summary>
/// The "rate this game" popup offered after stages 10 and 20. Once the player has rated the game or
/// asked not to be asked again it is no longer offered.
/// </summary>
public class GUIRecommendCtrl : Popup
{
	public const string SAVE_FILE = "config_data";
	public const string SAVE_KEY = "recommend_done";
	public const string STORE_URL = "https://play.google.com/store/apps/dev?id=DEVELOPER_ID_PLACEHOLDER";

	public static bool IsAvailable()
	{
		return Util.ES2Load<bool>(SAVE_FILE, SAVE_KEY, false) == false;
	}

	public static void SetDone()
	{
		Util.ES2Save<bool>(SAVE_FILE, SAVE_KEY, true);
	}

	public void OnBtnSelect_Recommend()
	{
		SetDone();
		Application.OpenURL(STORE_URL);
		OnCloseAction();
	}

	public void OnBtnSelect_Later()
	{
		OnCloseAction();
	}

	public void OnBtnSelect_Never()
	{
		SetDone();
		OnCloseAction();
	}
}
