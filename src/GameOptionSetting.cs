/*
 * Drives a collapsible in-game options menu with the same sound and tilt controls as the options
 * popup. Init hides every option entry and collapses the grid cells. Each press of the menu button
 * flips the open state and starts a coroutine that shows the entries and widens the grid cell over
 * several frames, or narrows the cell and then hides the entries. Options are saved on every
 * toggle and again when the menu closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameOptionSetting : MonoBehaviour
{
    public OnOffButtonObject btnFxSound;
    public OnOffButtonObject btnBgm;
    public GridLayoutGroup optionGrid;
    public GameObject[] optionList;

    public GameObject[] tiltModeList = new GameObject[(int)GameOptions.TILT_MODE.MAX];

    public float expandSize = 100;

    public GameObject btnImgGoogle;		// 구글 버튼이미지
    public GameObject btnImgIOS;		// IOS 버튼 이미지

    bool isOptionView;


    GameOptions options;
    Coroutine optionOnOffCoroutine;

    public LanguageSettingPanel languageSettingPanel;


    void Start()
	{
        if (GameManager.instance.iPhoneX)
        {
            GetComponent<RectTransform>().sizeDelta = new Vector2(0, -100.0f);
        }

		Init();
	}

	public void Init()
	{
        options = GameManager.instance.options;

		isOptionView = false;

		for (int i = 0; i < optionList.Length; i++)
		{
			optionList[i].SetActive(false);
		}

		// The grid starts fully collapsed; OptionOnOff later sets the width to zero or to
		// expandSize before animating.
		optionGrid.cellSize = Vector2.zero;
		LoadOption();

		if(btnImgGoogle != null && btnImgIOS != null)
		{
            // Only the Google image is shown here, with no platform check, and only when both
            // images are assigned.
            btnImgGoogle.SetActive(true);
            btnImgIOS.SetActive(false);
		}
	}

	public void DeInit()
	{
		SaveOption();
	}

	void SaveOption()
	{
		options.isFxSoundOn = btnFxSound.isOn;
		options.isBgmOn = btnBgm.isOn;

        options.tiltMode = GameManager.instance.options.tiltMode;
        options.SaveOptions();
	}

    public void SetButtonInteractable(GameOptions.TILT_MODE curMode)
    {
        for(int i=0; i<(int)GameOptions.TILT_MODE.MAX && i<this.tiltModeList.Length; ++i)
        {
            if (this.tiltModeList[i] == null) continue;

            if(curMode == (GameOptions.TILT_MODE)i)
            {
                this.tiltModeList[i].SetActive(true);
            }
            else
            {
                this.tiltModeList[i].SetActive(false);
            }
        }
    }



    public void OnBtnSelect_BGM_OnOff(bool enableBG)
	{
		AudioManager.instance.SetEnableBG(enableBG);
		SaveOption();
	}

	public void OnBtnSelect_FX_OnOff(bool enableFX)
	{
		AudioManager.instance.SetEnableFX(enableFX);
		SaveOption();
	}

	public void OnBtnSelect_TiltSwitch()
	{
        if(GameManager.instance.options.tiltMode < GameOptions.TILT_MODE.MAX-1)
        {
            GameManager.instance.options.tiltMode++;
        }
        else
        {
            // 0으로
            GameManager.instance.options.tiltMode = GameOptions.TILT_MODE.DEGREE_0;
        }

        SetButtonInteractable(GameManager.instance.options.tiltMode);

        if (PlayManager.instanceEnabled == true)
        {
            PlayManager.instance.InitAccel();
        }

        SaveOption();
    }

    public void OnBtnSelect_LanguageChange()
    {
        // 팝업 열기
        this.languageSettingPanel.OpenPopup(null);
    }

    public void OnBtnSelect_Achievement()
    {
        GPGSManager.instance.ShowAchievement();
    }

    public void OnBtnSelect_OptionOnOff()
	{
		OptionOnOff();
	}

	public void OptionOnOff()
	{
		
		// The size set here is where the animation starts, the opposite of where it ends: closing
		// starts at full width, opening starts at zero width.
		if(isOptionView)
		{
			optionGrid.cellSize = new Vector2(expandSize, expandSize);
			isOptionView = false;
			SaveOption();
		}
		else
		{
			optionGrid.cellSize = new Vector2(0, expandSize);
			isOptionView = true;
		}

		// Stops any animation still running, so two coroutines never change the cell size at once.
		if(optionOnOffCoroutine != null)
		{
			StopCoroutine (optionOnOffCoroutine);
		}

		optionOnOffCoroutine = StartCoroutine (OptionOnOff (isOptionView));
	}

	
	void LoadOption()
	{
		btnFxSound.SetButton(options.isFxSoundOn, OnBtnSelect_FX_OnOff);
		btnBgm.SetButton(options.isBgmOn, OnBtnSelect_BGM_OnOff);

        SetButtonInteractable(GameManager.instance.options.tiltMode);
    }

	IEnumerator OptionOnOff(bool isOn)
	{
		Vector2 openCellSize = new Vector2 (expandSize, expandSize);
		Vector2 closeCellSize = new Vector2 (0, expandSize);
		// Each non-null entry moves the width by expandSize divided by the entry count, one step
		// per frame. With expandSize 100 and four entries, the width goes 0, 25, 50, 75, 100.
		Vector2 cellUpValue = new Vector2 (expandSize/optionList.Length, 0);

		if(isOn)
		{
			for (int i = 0; i < optionList.Length;i++)
			{
                if (optionList[i] != null)
                {
                    optionList[i].SetActive(true);
                    
                }
             
			}

			// Waits one frame after activating the entries, then rebinds the buttons to the stored
			// options.
			yield return null;

			LoadOption();

		}

		for(int i = 0 ; i < optionList.Length; i++)
		{
			if (optionList[i] != null)
			{
				yield return null;

				if (isOn)
				{
					optionGrid.cellSize += cellUpValue;
				}
				else
				{
					optionGrid.cellSize -= cellUpValue;
				}
		   }
		}

		if(!isOn)
		{
			SaveOption();

			for(int i = 0; i < optionList.Length; i++)
			{
                if (optionList[i] != null)
                {
                    optionList[i].SetActive(false);
                }
			}
		}

		// Snaps to the exact end size, which also corrects the width when null entries skipped
		// steps.
		if(isOn)
		{
			optionGrid.cellSize = openCellSize;
		}
		else
		{
			optionGrid.cellSize = closeCellSize;
		}
	}

}
