/// <summary>
/// Lets the player pick a UI language and applies the pick when the popup closes. OpenPopup sets
/// isDontDestroy, which PopupAnimator reads before destroying an animated object, and then calls
/// Init. Init records the language in effect, empties the scroll content and clones the hidden
/// template once for each code 0 to 4. Each clone's SetButton gets this panel, its code and whether
/// that code is current. ChoiceLanguage only stores the pick, and ClosePopup applies it when it
/// differs from the recorded language, reloading the title or stage map scene if that scene is
/// current.
/// </summary>
public class LanguageSettingPanel : CommonPopupPanel
{
    //스크롤
    public UnityEngine.UI.ScrollRect scrollRect;

    //복사할 버튼
    public UnityEngine.GameObject prefLanguageBtn;

    [UnityEngine.HideInInspector]
    public LanguageButtonObject curLanguageBtn;

    TextLocalization.LANGUAGE_CODE origin_language;

    TextLocalization.LANGUAGE_CODE selected_language;

    private void Awake()
    {
        prefLanguageBtn.SetActive(false);
    }

    public override void OpenPopup(object param1 = null)
    {
        isDontDestroy = true;

        param = param1;

        if (anim == null)
        {
            anim = GetComponent<UnityEngine.Animator>();
        }

        isActive = true;
        gameObject.SetActive(true);

        Init();
    }

    void Init()
    {
        origin_language = TextLocalization.GetCurLanguage();

        // Walks backward so each removal leaves the indexes still to visit unchanged, and
        // DestroyImmediate empties the content before the new clones are parented.
        for (int i = scrollRect.content.childCount - 1; i >= 0; i--)
        {
            UnityEngine.Object.DestroyImmediate(scrollRect.content.GetChild(i).gameObject);
        }

        for (int i = 0; i <= 4; i++)
        {
            UnityEngine.GameObject obj = UnityEngine.Object.Instantiate(prefLanguageBtn);
            obj.SetActive(true);
            obj.transform.SetParent(scrollRect.content);
            obj.transform.localScale = prefLanguageBtn.transform.localScale;

            bool isOn = (i == (int)TextLocalization.GetCurLanguage());

            obj.GetComponent<LanguageButtonObject>().SetButton(this, (TextLocalization.LANGUAGE_CODE)i, isOn);
        }
        
    }

    public void ChoiceLanguage(TextLocalization.LANGUAGE_CODE lang)
    {
        selected_language = lang;
    }

    public override void ClosePopup()
    {
        // Init's button for the current language selects it, so closing without a pick changes nothing.
        if (origin_language != selected_language)
        {
            TextLocalization.SetCurLanguage(selected_language);

            switch (GameSceneManager.GetCurrentScene())
            {
                case GameSceneManager.TYPE.TITLE:
                    GameSceneManager.LoadScene(GameSceneManager.TYPE.TITLE);
                    break;
                case GameSceneManager.TYPE.STAGE_MAP:
                    GameSceneManager.LoadScene(GameSceneManager.TYPE.STAGE_MAP);
                    break;
            }
        }

        base.ClosePopup(false);
    }
}
