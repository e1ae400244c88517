/*
 * The shop popup, reachable through the static instance stored by the latest Awake. isOpened is
 * true from OpenPopup until any close or destroy path. Opening hides the package panel, then shows
 * it again while either the all-in-one or the starter package is unpurchased. UpdateStoreButtons
 * asks every assigned StoreButton to refresh itself.
 */
using UN = UnityEngine;
using UI = UnityEngine.UI;


public class ShopPanel : CommonPopupPanel
{
    public static ShopPanel _instance = null;
    public static ShopPanel instance
    {
        get { return _instance; }
    }

    public StorePackagePanel _storePackagePanel;   

    public static bool isOpened;

    public StoreButton[] storeButtons;

    private void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        // A zero sizeDelta makes the rect exactly fill its anchors. The iPhoneX flag shrinks the
        // panel to 90%.
        this.GetComponent<UN.RectTransform>().sizeDelta = UN.Vector2.zero;

        if (GameManager.instance.iPhoneX)
        {
            transform.localScale = new UN.Vector3(0.9f, 0.9f, 1f);
        }

        AudioManager.instance.Play("SOUND_EF_POPUP");
    }

    public void UpdateStoreButtons()
    {
        for (int i = 0; i < storeButtons.Length; i++)
        {
            storeButtons[i].UpdateStoreButton();
        }
    }

    public override void OpenPopup(object param1 = null)
    {
        isOpened = true;

        base.OpenPopup();

        _storePackagePanel.Close();

        if (DataManager.instance.userData.is_all_in_one_package_purchased == false || DataManager.instance.userData.is_starter_package_purchased == false)
        {
            _storePackagePanel.Open();
        }
    }

    public override void DestroyPopup()
    {
        isOpened = false;
        this._storePackagePanel.Close();
        base.DestroyPopup();
    }

    public override void ClosePopup()
    {
        isOpened = false;
        _storePackagePanel.Close();

        // Only the parameterless close refreshes the title scene's iglu content; ClosePopup(bool)
        // skips it.
        if (TitleSceneManager.instance != null)
        {
            TitleSceneManager.instance.iglu.UpdateContent();
        }
        base.ClosePopup();
    }

    public override void ClosePopup(bool isDestroy)
    {
        isOpened = false;
        _storePackagePanel.Close();

        base.ClosePopup(isDestroy);
    }

    public void OnBtnSelect_TermsView()
    {
        UnityEngine.GameObject obj = PopupUtil.LoadPopup(UnityEngine.Resources.Load<UnityEngine.GameObject>("UI/Panel_Shop_Terms"));
        Util.SetTopCanvas(obj);
    }
}
