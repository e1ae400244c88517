/*
 * Creates popup instances under the popup canvas and keeps the static panelCount of open popups,
 * pausing game animation on every open during play. The Popup classes decrement the count and
 * resume animation when it reaches zero. The button overloads load the prefab, add one or two
 * named buttons with handlers through PopupButton, call StartPopup on CommonPopup, and store the
 * second handler as a close action. The remaining helpers set the title, body text, background
 * size, cancel lock and parent canvas of a loaded popup.
 */
using UnityEngine;

public class PopupUtil : MonoBehaviour 
{
	/// <summary>
	/// Shared by all popups. It is incremented only after a successful instantiate, so an early
	/// null return leaves it unchanged.
	/// </summary>
	public static int panelCount = 0;

	public static GameObject LoadPopup(GameObject popupPrefab, Transform targetTransform)
	{
		// The popup is first placed under the popup canvas and opened, then moved under the given
		// parent.
		GameObject obj = LoadPopup(popupPrefab);
		
		if (obj != null)
			obj.transform.SetParent(targetTransform);
		
		return obj;
	}

	public static GameObject LoadPopup(GameObject popupPrefab, object param1 = null)
	{
		if(popupPrefab == null)
		{
			return null;
		}

		Transform canvas = Util.GetPopupCanvas();
		if(canvas == null)
		{
			return null;
		}

		GameObject obj = GameObject.Instantiate(popupPrefab);
		if(obj == null)
		{
			return null;
		}

		++panelCount;
		
		obj.transform.SetParent(canvas);
		
		// Reset after SetParent so the popup sits unscaled at its parent's origin, whatever
		// transform the prefab was saved with.
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;
		
		if(GameManager.instance.isPlaying)
			GameManager.instance.pauseAni(true, true);

		// CommonPopupPanel is tried first because only it receives param1. The other kinds are
		// opened without it.
		if(obj.GetComponent<CommonPopupPanel>() != null)
		{
			obj.GetComponent<CommonPopupPanel>().OpenPopup(param1);
		}
		else if(obj.GetComponent<CommonPopup>() != null)
		{
			obj.GetComponent<CommonPopup>().OpenPopup();
		}
		else if(obj.GetComponent<Popup>() != null)
		{
			obj.GetComponent<Popup>().OpenPopup();
		}
		
		return obj;
	}

	public static GameObject LoadPopup(GameObject popupPrefeb, string btn1Name, System.Action<CommonPopup> handler1)
	{
		GameObject obj = PopupUtil.LoadPopup(popupPrefeb);
		if(obj == null)
		{
			return null;
		}

		PopupButton popupButton = obj.GetComponent<PopupButton>();
		// Without a PopupButton, the instance has already been created and counted, but null is
		// returned.
		if(popupButton == null)
		{
			return null;
		}
		
		popupButton.AddButton(btn1Name, handler1);

		obj.GetComponent<CommonPopup>().StartPopup();
		
		return obj;
	}

	public static GameObject LoadPopup(GameObject popupPrefeb, 
	                                   string btn1Name, System.Action handler1, 
	                                   string btn2Name, System.Action handler2)
	{
		GameObject obj = PopupUtil.LoadPopup(popupPrefeb);
		if(obj == null)
		{
			return null;
		}

		PopupButton popupButton = obj.GetComponent<PopupButton>();
		if(popupButton == null)
		{
			return null;
		}
		
		popupButton.AddButton(btn1Name, handler1);
		popupButton.AddButton(btn2Name, handler2);

		obj.GetComponent<CommonPopup>().StartPopup();

		// The second handler is also stored as closeActionHandler1, the slot for plain actions.
		// The overloads with a popup-aware second handler use closeActionHandler2 instead.
		obj.GetComponent<CommonPopup>().closeActionHandler1 = handler2;

		return obj;
	}
	
	public static GameObject LoadPopup(GameObject popupPrefeb, 
	                                   string btn1Name, System.Action<CommonPopup> handler1,
	                                   string btn2Name, System.Action handler2)
	{
		GameObject obj = PopupUtil.LoadPopup(popupPrefeb);
		if(obj == null)
		{
			return null;
		}

		PopupButton popupButton = obj.GetComponent<PopupButton>();
		if(popupButton == null)
		{
			return null;
		}
		
		popupButton.AddButton(btn1Name, handler1);
		popupButton.AddButton(btn2Name, handler2);

		obj.GetComponent<CommonPopup>().StartPopup();

		obj.GetComponent<CommonPopup>().closeActionHandler1 = handler2;

		return obj;
	}

	public static GameObject LoadPopup(GameObject popupPrefeb, 
	                                   string btn1Name, System.Action handler1,
	                                   string btn2Name, System.Action<CommonPopup> handler2)
	{
		GameObject obj = PopupUtil.LoadPopup(popupPrefeb);
		if(obj == null)
		{
			return null;
		}

		PopupButton popupButton = obj.GetComponent<PopupButton>();
		if(popupButton == null)
		{
			return null;
		}
		
		popupButton.AddButton(btn1Name, handler1);
		popupButton.AddButton(btn2Name, handler2);

		obj.GetComponent<CommonPopup>().StartPopup();

		obj.GetComponent<CommonPopup>().closeActionHandler2 = handler2;

		return obj;
	}
	public static GameObject LoadPopup(GameObject popupPrefeb, 
	                                   string btn1Name, System.Action<CommonPopup> handler1,
	                                   string btn2Name, System.Action<CommonPopup> handler2)
	{
		GameObject obj = PopupUtil.LoadPopup(popupPrefeb);
		if(obj == null)
		{
			return null;
		}

		PopupButton popupButton = obj.GetComponent<PopupButton>();
		if(popupButton == null)
		{
			return null;
		}
		
		popupButton.AddButton(btn1Name, handler1);
		popupButton.AddButton(btn2Name, handler2);

		obj.GetComponent<CommonPopup>().StartPopup();

		obj.GetComponent<CommonPopup>().closeActionHandler2 = handler2;

		return obj;
	}

	/**
	 * 팝업의 타이틀을 바꾼다
	 */
	public static void SetPopupTitle(GameObject popupObj, string titleText)
	{
		if(popupObj == null)
		{
			return;
		}

		CommonPopup_Title popupTitle = popupObj.GetComponent<CommonPopup_Title>();
		// Only popups that carry CommonPopup_Title get a title. Others are left unchanged.
		if(popupTitle != null)
		{
			popupObj.GetComponent<CommonPopup_Title>().m_titleText.font = TextLocalization.GetFont();
			popupObj.GetComponent<CommonPopup_Title>().m_titleText.text = titleText;
		}
	}

	/**
	 * 팝업의 타이틀과 본문을 변경(타이틀은 생략 가능)
	 */
	public static void SetPopupContents(GameObject popupObj, string titleText, string contentsText)
	{
		if(popupObj == null)
		{
			return;
		}

		// A null title keeps the current one, while an empty string still replaces it.
		if(titleText != null)
		{
			SetPopupTitle(popupObj, titleText);
		}

		// Unlike the title, the body requires a CommonPopup component on the object.
		popupObj.GetComponent<CommonPopup>().m_contentsText.font = TextLocalization.GetFont();
		popupObj.GetComponent<CommonPopup>().m_contentsText.text = contentsText;
	}
	
	public static void SetPopupSize(GameObject popupObj, float width, float height)
	{
		if(popupObj == null)
		{
			return;
		}

		// Sets the background's sizeDelta, so 600 by 400 gives (600, 400). That equals the
		// displayed size only when the rect's anchors coincide.
		popupObj.GetComponent<CommonPopup>().m_popupBG.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
	}
	
	public static void DisableCloseBtn(GameObject popupObj)
	{
		if(popupObj.GetComponent<CommonPopup>().m_closeButton != null)
		{
			popupObj.GetComponent<CommonPopup>().m_closeButton.gameObject.SetActive (false);
		}
		
		// Hiding the close button also sets the cancel-key lock on the Popup.
		SetCancelKeyLock(popupObj);
	}

	public static void SetCancelKeyLock(GameObject popupObj)
	{
		if(popupObj.GetComponent<Popup> () != null)
		{
			popupObj.GetComponent<Popup> ().SetCancelKeyLock (true);
		}
	}

	public static void SetPopupCanvas(GameObject popupObj, Transform canvas)
	{
		if(popupObj == null)
		{
			return;
		}

		// SetParent keeps the world position by default, so the old local position is restored to
		// keep the same offset under the new canvas. Nothing happens when the parent is already
		// the canvas.
		Vector3 oldPosition = popupObj.transform.localPosition;

		if(popupObj.transform.parent != canvas)
		{
			popupObj.transform.SetParent(canvas);

			popupObj.transform.localPosition = oldPosition;
		}
	}
}
