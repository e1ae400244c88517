/*
 * Displays the fish and ice counters. Each update runs a coroutine that steps the shown number
 * toward the target, halving the remaining gap each frame, and keeps the matching icon placed
 * beside the text. Shown values live in a static array shared by all instances, so a newly enabled
 * bar starts from the last value any bar displayed.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

public class TopButton : UIButton {
	public enum TYPE {
		FISH,
		ICE,
		/// <summary>
		/// MAX is only the array length, not a displayable counter.
		/// </summary>
		MAX,
	};

	public Text fishText;
    public Image fishIcon;

    public Text iceText;
    public Image iceIcon;

	private UserData	userData;

	void Start () {
		//패킷을 받아처리 하는것이 아니기 때문에 초기화 시점에서 데이터를 셋팅해 놓는다
		if (DataManager.instance == null)
			return;
			
		userData = DataManager.instance.userData;
	}

	/// <summary>
	/// Static, so the last shown values survive scene changes and are shared between instances;
	/// entries start at zero.
	/// </summary>
	private static int[]	lastValue = new int[(int)TYPE.MAX];

	public void OnEnable()
	{
		//생성 될 때 마지막 보낸 값으로 셋팅 해준다
		if (DataManager.instance != null)
		{
			//이 시점에서 생성된다면 다시 셋팅 해준다
			if (userData == null)
				userData = DataManager.instance.userData;
			
			UpdateTopValueAll();
		}
	}
	
	public void UpdateTopValueAll()
	{
		UserData user = DataManager.instance.userData;

		int fish_val = user.fish.GetAmount();
		UpdateTopValue(TYPE.FISH, lastValue[(int)TYPE.FISH], fish_val);
		
		
		int ice = user.ice.GetAmount();
		UpdateTopValue(TYPE.ICE, lastValue[(int)TYPE.ICE], ice);
	}
	
	public void UpdateTopValue(TopButton.TYPE type, int originVal, int targetVal)
	{
        // The coroutine starts only while this object is itself active; otherwise the call does
        // nothing and lastValue is left unchanged.
        if (gameObject.activeSelf)
        {
            StartCoroutine(UpdateText(type, originVal, targetVal));
        }
	}
	
	public void UpdateTopValue(TopButton.TYPE type, int targetVal)
	{
        if (gameObject.activeSelf)
        {
            StartCoroutine(UpdateText(type, lastValue[(int) type], targetVal));
        }
	}
	
	Text GetTargetText(TYPE type)
	{
		switch(type)
		{
		case TYPE.FISH:	return fishText;
        case TYPE.ICE: return iceText;
		}
		return null;
	}

	public void SetTopValue(TYPE type, int val)
	{
		Text text = GetTargetText(type);		
		text.text = val.ToString();

	    if (type == TYPE.FISH)
	    {
	        float textWidth = fishText.preferredWidth;
	        // Places the icon at the text's x minus its preferred width so it follows the number's
	        // width; text at x 200 with width 60 puts the icon at x 140.
	        float x = fishText.rectTransform.localPosition.x - textWidth;
	        float y = fishIcon.GetComponent<RectTransform>().anchoredPosition.y;

	        fishIcon.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);	        
        }
	    else if (type == TYPE.ICE)
	    {
	        float textWidth = iceText.preferredWidth;
	        float x = iceText.rectTransform.localPosition.x - textWidth;
	        float y = iceIcon.GetComponent<RectTransform>().anchoredPosition.y;

	        iceIcon.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
        }
	}
	
	IEnumerator UpdateText(TYPE type, int originVal, int targetVal)
	{
		Text targetText = GetTargetText(type);
		int currentVal = originVal;
		int remainVal = targetVal - originVal;
		
		targetText.text = currentVal.ToString();
		lastValue[(int)type] = currentVal;
		
		while (remainVal != 0)
		{
			// Casting to int truncates toward zero, so the step is half the gap for either sign,
			// and at least one unit. For 0 to 100 the shown values are 50, 75, 87, 93, 96, 98, 99
			// and 100, over eight steps.
			int addVal = (int)(remainVal * 0.5f);
			if (addVal == 0)
				addVal = remainVal > 0 ? 1 : -1;
				
			currentVal += addVal;
			remainVal -= addVal;

		    if (type == TYPE.FISH)
		    {
		        targetText.text = currentVal.ToString();
		        lastValue[(int) type] = currentVal;

		        float textWidth = targetText.preferredWidth;
		        float x = targetText.rectTransform.localPosition.x - textWidth;
		        float y = fishIcon.GetComponent<RectTransform>().anchoredPosition.y;

		        fishIcon.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
		    }
            else if (type == TYPE.ICE)
            {
                targetText.text = currentVal.ToString();
                lastValue[(int)type] = currentVal;

                float textWidth = targetText.preferredWidth;
                float x = targetText.rectTransform.localPosition.x - textWidth;
                float y = iceIcon.GetComponent<RectTransform>().anchoredPosition.y;

                iceIcon.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
            }
            else
		    {
                targetText.text = currentVal.ToString();
                lastValue[(int)type] = currentVal;
            }

		    // On the last step the coroutine ends without yielding, so the final value appears in
		    // the same frame as the step that reached it.
		    if (remainVal == 0)
                {
				    targetText.text = currentVal.ToString();
				    
				    lastValue[(int)type] = currentVal;
			    }
			else
			{
                    yield return null;
			}
		}
	}
	
	
	public void SetMode(GameManager.GAME_MODE _gameMode)
	{
		
	}
	
	public void SetCharacterManage(bool isOn)
	{
		if (isOn)
		{
		}
		else
		{
		}
	}
}
