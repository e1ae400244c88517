/*
 * A language button whose disabled state marks it as the selected one: ButtonOnOff(false)
 * registers it as the panel's current button and applies its language, while ButtonOnOff(true)
 * just re-enables it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageButtonObject : MonoBehaviour {
	
	LanguageSettingPanel	languageSettingPanel;
	TextLocalization.LANGUAGE_CODE	languageCode;
	
	public GameObject	activeMark;

	public Text btnText;
	
	public void SetButton(LanguageSettingPanel _settingPanel, TextLocalization.LANGUAGE_CODE _languageCode, bool _isDisable)
	{
		languageSettingPanel = _settingPanel;
		languageCode = _languageCode;

		this.ButtonOnOff(!_isDisable);
		
		btnText.text = TextLocalization.GetLanguageText(_languageCode);
		btnText.font = TextLocalization.GetFont();
	}
	
	public void ButtonOnOff(bool isOn)
	{
		this.GetComponent<Button>().interactable = isOn;
		
		if (isOn == true)
		{
			this.activeMark.SetActive(false);
		}
		else
		{
			languageSettingPanel.curLanguageBtn = this;
			languageSettingPanel.ChoiceLanguage(languageCode);
			this.activeMark.SetActive(true);
		}
	}
	
	
	public void OnBtnSelect()
	{
		// The previous selection is re-enabled first, and then this button takes over as current;
		// if there is no current button, nothing changes.
		if (languageSettingPanel.curLanguageBtn != null)
		{
			// 선택 되지 않은 언어 버튼은 활성화 해주고...
			languageSettingPanel.curLanguageBtn.ButtonOnOff(true);

			// 선택된 버튼은 비활성
			this.ButtonOnOff(false);
		}
	}
}
