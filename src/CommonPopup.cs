using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The default popup (PopupPrefab/Popup_Default): contents text, background, close button and the close handlers
/// PopupUtil sets. It closes through its Animator's "Close" state (whose PopupDestroyer removes it) or at once.
/// </summary>
public class CommonPopup : Popup {
	public Text m_contentsText;
	public GameObject m_popupBG;
	public Button m_closeButton;

	/// <summary>
	/// Run by the close button instead of a button handler: PopupUtil sets the second button's handler here.
	/// </summary>
	public System.Action closeActionHandler1;
	public System.Action<CommonPopup> closeActionHandler2;

	[HideInInspector]
	public bool isStarted;
	[HideInInspector]
	public bool isOpened;
	[HideInInspector]
	public bool isClosing;

	public override void OpenPopup() {
		base.OpenPopup();
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Called once the buttons are in: the popup is ready for input.
	/// </summary>
	public void StartPopup() {
		isStarted = true;
		isActive = true;
		if (m_contentsText != null)
			m_contentsText.font = TextLocalization.GetFont();
		if (m_closeButton != null)
			m_closeButton.gameObject.SetActive(!IsCancelKeyLock());
	}

	/// <summary>
	/// Animation event at the end of the open state.
	/// </summary>
	public override void OpenComplete() {
		isOpened = true;
	}

	/// <summary>
	/// The close button (and the back key): runs the close handler, which closes the popup, else just closes.
	/// </summary>
	public void OnBtnClose() {
		if (isClosing || IsCancelKeyLock())
			return;
		if (closeActionHandler2 != null) {
			closeActionHandler2(this);
		} else if (closeActionHandler1 != null) {
			closeActionHandler1();
		}
		OnCloseAction();
	}

	/// <summary>
	/// Closes the popup; a second call does nothing.
	/// </summary>
	public override void OnCloseAction() {
		if (isClosing)
			return;
		isClosing = true;

		Animator anim = GetComponent<Animator>();
		if (anim != null && HasParameter(anim, "Close") && gameObject.activeInHierarchy) {
			isActive = false;
			anim.SetTrigger("Close");
			--PopupUtil.panelCount;
			if (PopupUtil.panelCount <= 0 && GameManager.instance.isPlaying)
				GameManager.instance.pauseAni(false, true);
		} else {
			base.OnCloseAction();
		}
	}

	public override void OnCloseAction(Popup popup) {
		if (popup == this)
			OnCloseAction();
		else
			base.OnCloseAction(popup);
	}

	public override void CloseComplete() {
		if (!isClosing)
			return;
		Destroy(gameObject);
	}

	static bool HasParameter(Animator anim, string name) {
		if (anim.parameters == null)
			return false;
		for (int i = 0; i < anim.parameters.Length; ++i) {
			if (anim.parameters[i].name == name)
				return true;
		}
		return false;
	}
}
