/*
 * Offers a one-time reward for social sharing. After the player confirms a yes/no popup, a
 * language-specific share page opens and input is locked; ten seconds later 100 fish are granted,
 * saved and announced. The used flag in user data keeps the button hidden afterwards, both when it
 * is enabled and right after the reward.
 */
using UnityEngine;
using System.Collections;


public class SocialSharingButton : MonoBehaviour {

    public const string _socialSharingFlag = "socialSharingFlag";

    void OnEnable()
    {
        if (!IsSocialSharingAvailable)
        {
            gameObject.SetActive(false);  
        }
    }

    public bool IsSocialSharingAvailable
    {
        get
        {
            return !DataManager.instance.userData.is_social_sharing_used;
        }
    }
    
	// Use this for initialization
	void Awake () {
	

	}

    public void OpenSocialSharing()
    {
        GameManager.instance.LoadYesOrNoPopup(null, TextLocalization.GetLocalText("AD_REWARD_1"), OnOpen, OnClose);
    }

    private void OnOpen()
    {
        // Japanese and Korean get their own pages; every other language uses the global page.
        switch (TextLocalization.GetCurLanguage())
        {
            case TextLocalization.LANGUAGE_CODE.JP:
                Application.OpenURL("https://social.example/share/jp");
                break;
            case TextLocalization.LANGUAGE_CODE.KR:
                Application.OpenURL("https://social.example/share/kr");
                break;
            default:
                Application.OpenURL("https://social.example/share/global");
                break;
        }
        
        GameManager.instance.NetworkLockScreen(true);

        StartCoroutine(_OpenSocialSharing());
    }

    private void OnClose(CommonPopup popup)
    {
    }
    
    private IEnumerator _OpenSocialSharing()
    {
        // Uses wall-clock time, so the ten seconds pass regardless of Time.timeScale; once they
        // elapse, OnSuccessSocialSharing runs with no check of the share result.
        var startTime = System.DateTime.Now;
        while (true)
        {
            yield return null;
            if ((System.DateTime.Now - startTime).TotalSeconds >= 10)
            {
                break;
            }
        }
        
        OnSuccessSocialSharing();
    }

    public void OnSuccessSocialSharing()
    {
        GameManager.instance.NetworkLockScreen(false);     
        
        DataManager.instance.userData.is_social_sharing_used = true;     
        
        DataManager.instance.userData.fish.AddAmount(100);
        DataManager.instance.userData.fish.Save();
        // Refreshes the top counters so the added fish animate up from the last shown value.
        ButtonInfo.instance.top.UpdateTopValueAll();
            
        GameManager.instance.LoadSystemPopup(TextLocalization.GetLocalText("AD_REWARD_2"));
        
        gameObject.SetActive(false);
    }

    public void OnFailedSocialSharing(string error)
    {
        GameManager.instance.NetworkLockScreen(false);
        GameManager.instance.LoadSystemPopup(error);
    }
}
