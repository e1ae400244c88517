using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The igloo on the title screen. Level n needs stage needStageforUpgrade[n] cleared (0 = nothing) and lets the
/// player play up to stage lockStageforUpgrade[n].
/// </summary>
public class Iglu : MonoBehaviour {
	public static int[] needStageforUpgrade = { 0, 10, 25, 50, 75, 100 };
	public static int[] lockStageforUpgrade = { 10, 25, 50, 75, 100, 150 };

	public Text levelText;
	public Text nextText;
	public Image image;
	public Sprite[] sprIglu;

	/// <summary>
	/// The level the cleared stages reach.
	/// </summary>
	public static int LevelForClearedStage(int clearedStage) {
		int level = 0;
		while (level + 1 < needStageforUpgrade.Length && clearedStage >= needStageforUpgrade[level + 1])
			level++;
		return level;
	}

	/// <summary>
	/// Raises the saved igloo level to what the cleared stages reach, then shows it and the next unlock.
	/// </summary>
	public void UpdateContent() {
		UserData userData = DataManager.instance.userData;
		int level = userData.igluLevel.GetValue();
		int reached = LevelForClearedStage(userData.cleared_stage_no.GetValue());
		if (reached > level) {
			level = reached;
			userData.igluLevel.SetValue(level);
		}
		if (level >= needStageforUpgrade.Length)
			level = needStageforUpgrade.Length - 1;

		if (levelText != null) {
			levelText.font = TextLocalization.GetFont();
			levelText.text = "Lv." + (level + 1);
		}
		if (nextText != null) {
			nextText.font = TextLocalization.GetFont();
			if (level + 1 < needStageforUpgrade.Length)
				nextText.text = TextLocalization.GetLocalText("UI_UNLOCK") + " " + GameManager.instance.MakeStageName(needStageforUpgrade[level + 1]) + " " + TextLocalization.GetLocalText("UI_STAGE");
			else
				nextText.text = string.Empty;
		}
		if (image != null && sprIglu != null && level < sprIglu.Length && sprIglu[level] != null)
			image.sprite = sprIglu[level];
	}
}
