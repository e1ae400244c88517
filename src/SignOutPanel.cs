/*
 * Sign-out confirmation that requires the player to type their own nickname. OpenPopup hides both
 * icons, makes the warning transparent and stores nick_name. Each input change runs CheckValue,
 * which sets isOk and the icons. Pressing sign-out with isOk true clears the account ids, calls
 * Util.ES2Delete, reinitialises user and game data and loads the loading scene; otherwise the
 * warning flashes and then fades.
 */
using System.Collections;
using UI = UnityEngine.UI;

public class SignOutPanel : CommonPopupPanel
{
    private string input_string;

    private string compare_string;

    public UnityEngine.GameObject icon_ok;
    public UnityEngine.GameObject icon_no;

    public UI.Text impossibleMsg;
    UnityEngine.Coroutine colorChangerCoroutine;

    bool isOk = false;

    public override void OpenPopup(object param1 = null)
    {
        base.OpenPopup();
        icon_ok.SetActive(false);
        icon_no.SetActive(false);

        impossibleMsg.color = new UnityEngine.Color(impossibleMsg.color.r, impossibleMsg.color.g, impossibleMsg.color.b, 0f);

        compare_string = DataManager.instance.userData.nick_name;
    }

    public override void ClosePopup(bool isDestroy)
    {
        base.ClosePopup(isDestroy);
    }

    public void OnBtnSelect_SignoutRun()
    {
        if(isOk)
        {
            DataManager.instance.userData.account_id = string.Empty;
            DataManager.instance.userData.facebook_id = string.Empty;
            DataManager.instance.userData.google_id = string.Empty;           
            Util.ES2Delete(string.Empty);

            DataManager.instance.userData.InitUserData();
            DataManager.instance.ReInitData();

            GameSceneManager.LoadScene(GameSceneManager.TYPE.LOADING);
        }
        else
        {
            if (colorChangerCoroutine != null)
                StopCoroutine(colorChangerCoroutine);

            // A running fade is stopped first, so repeated presses restart from full opacity
            // instead of two fades running at once.
            impossibleMsg.color = new UnityEngine.Color(impossibleMsg.color.r, impossibleMsg.color.g, impossibleMsg.color.b, 1f);
            colorChangerCoroutine = StartCoroutine(ColorChanger());
        }
    }

    /// <summary>
    /// Holds the warning for one second, then multiplies alpha by 0.9 per frame until it is at most
    /// 0.01. From 1 this takes 44 frames, since 0.9^43 is about 0.0108.
    /// </summary>
    IEnumerator ColorChanger()
    {
        yield return new UnityEngine.WaitForSeconds(1f);
        
        while (impossibleMsg.color.a > 0.01f)
        {
            impossibleMsg.color = new UnityEngine.Color(impossibleMsg.color.r, impossibleMsg.color.g, impossibleMsg.color.b, impossibleMsg.color.a * 0.9f);
            yield return null;
        }
    }

    public void OnValueChange(string val)
    {
        // A match also hides any visible warning at once.
        isOk = CheckValue(val);
        if(isOk)
        {
            if (colorChangerCoroutine != null)
                StopCoroutine(colorChangerCoroutine);

            impossibleMsg.color = new UnityEngine.Color(impossibleMsg.color.r, impossibleMsg.color.g, impossibleMsg.color.b, 0f);
        }
    }

    bool CheckValue(string val)
    {
        input_string = val;
        
        if ((val == null) || (val.Length==0))
        {
            icon_ok.SetActive(false);
            icon_no.SetActive(false);
            return false;
        }
        // The comparison ignores case: "Abc" typed against "aBC" becomes "ABC" on both sides and
        // returns true. Null or empty input hides both icons and returns false.
        if (input_string.ToUpper().CompareTo(compare_string.ToUpper()) == 0)
        {
            icon_ok.SetActive(true);
            icon_no.SetActive(false);
            return true;
        }
        else
        {
            icon_no.SetActive(true);
            icon_ok.SetActive(false);
            return false;
        }
    }
}
