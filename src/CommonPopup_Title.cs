using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Title line of a popup prefab (PopupUtil.SetPopupTitle writes it).
/// </summary>
public class CommonPopup_Title : MonoBehaviour {
	public Text m_titleText;
}
