/*
 * Lists the .json files in the persistent data folder as dropdown options and selects the one that
 * matches the current stage file name. The change action now only shows a popup saying it is
 * deprecated.
 */
using UnityEngine;
using System.IO;

public class ChangeStage : MonoBehaviour {

	public UnityEngine.UI.Dropdown dropdown = null;

	public void SetFileListInDropDown()
	{
		dropdown.options.Clear ();
		EFDebug.Log ("Application.persistentDataPath : [" + Application.persistentDataPath + "]");
		DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath);

		foreach(var fileItem in dir.GetFiles("*.json"))
		{
			UnityEngine.UI.Dropdown.OptionData op_item = new UnityEngine.UI.Dropdown.OptionData(fileItem.Name);
			dropdown.options.Add(op_item);
		}

		dropdown.value = 0; //first Select 0
		// A name of one character or less falls back to showing the first option, if any option
		// exists.
		if (Global.instance.curStageFileName.Length > 1) {
			dropdown.captionText.text = Global.instance.curStageFileName;
		} else if (dropdown.options.Count > 0) {
			dropdown.captionText.text = dropdown.options [dropdown.value].text;
		}

		// Selects the option whose text matches the caption. If several match, the last one wins;
		// if none match, the value stays 0.
		for (int i = 0; i < dropdown.options.Count; i++) {
			if(dropdown.options [i].text == dropdown.captionText.text)
			{
				dropdown.value = i;
			}
		}
	}

	public void OnChaneStage()
	{
		GameManager.instance.LoadSystemPopup ("Deprecated\n사용할 수 없습니다.", null);
	}
}
