/*
 * Manages up to two buttons on a popup. Each AddButton shows only the group for the current count,
 * so after two adds only the second group is visible. It labels that group's two buttons and
 * stores the handler in the same slot. OnBtnSelect then invokes the handler stored for the pressed
 * slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupButton : MonoBehaviour {
	public const int POPUP_BUTTON_MAX_COUNT = 2;

	/// <summary>
	/// These arrays are indexed by slot. Slot n's group and its two buttons are the ones AddButton
	/// labels when n buttons already exist.
	/// </summary>
	public GameObject[] m_buttonGroup = new GameObject[POPUP_BUTTON_MAX_COUNT];	
	public Button[] m_button1 = new Button[POPUP_BUTTON_MAX_COUNT];
	public Button[] m_button2 = new Button[POPUP_BUTTON_MAX_COUNT];

	private System.Action[] btnActions;
	private System.Action<CommonPopup>[] btnActionWithPopup;

	private int m_buttonCount;

	void Awake()
	{
		m_buttonGroup[0].SetActive(false);
		m_buttonGroup[1].SetActive(false);
	}

	/**
	 * 버튼 버튼만 추가
	 */
	public bool AddButton(string btnName)
	{
		// A third add is refused and returns false, so the handler overloads then store nothing.
		if(m_buttonCount >= POPUP_BUTTON_MAX_COUNT)
		{
			return false;
		}
		
		m_buttonGroup[0].SetActive(false);
		m_buttonGroup[1].SetActive(false);
		m_buttonGroup[m_buttonCount].SetActive(true);
		
		SetButton(m_button1[m_buttonCount], btnName);
		SetButton(m_button2[m_buttonCount], btnName);
		
		++m_buttonCount;

		return true;
	}
	
	/**
	 * 버튼과 버튼 핸들러를 추가한다
	 */
	public void AddButton(string btnName, System.Action btnAction)
	{
		if(AddButton(btnName))
		{
			// The count was just incremented, so the new button's slot is count - 1.
			SetButtonAction(m_buttonCount - 1, btnAction);
		}
	}

	public void AddButton(string btnName, System.Action<CommonPopup> btnAction)
	{
		if(AddButton(btnName))
		{
			SetButtonAction(m_buttonCount - 1, btnAction);
		}
	}

	public void SetButton(Button targetBtn, string btnName)
	{
		Transform btnChild = TransformUtil.FindChildToTerminal(targetBtn.transform, "BtnNameText");
		if(btnChild != null)
		{
			Text btnText = btnChild.GetComponent<Text>();
			if(btnText != null)
			{
				btnText.font = TextLocalization.GetFont();
				btnText.text = btnName;
			}
		}
	}

	public void SetButtonAction(int index, System.Action btnAction)
	{
		if(btnActions == null)
		{
			btnActions = new System.Action[POPUP_BUTTON_MAX_COUNT];
		}

		btnActions[index] = btnAction;
	}
	
	public void SetButtonAction(int index, System.Action<CommonPopup> btnAction)
	{
		if(btnActionWithPopup == null)
		{
			btnActionWithPopup = new System.Action<CommonPopup>[POPUP_BUTTON_MAX_COUNT];
		}
		
		btnActionWithPopup[index] = btnAction;
	}

	public void OnBtnSelect(int index)
	{
		// A popup-aware handler takes precedence over a plain one in the same slot. With neither
		// set, the press does nothing.
		if(btnActionWithPopup != null && btnActionWithPopup[index] != null)
		{
			btnActionWithPopup[index](GetComponent<CommonPopup>());	
		}
		else if(btnActions != null && btnActions[index] != null)
		{
			btnActions[index]();
		}
	}
}
