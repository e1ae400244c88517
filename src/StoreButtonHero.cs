/*
 * Store button for a hero bought with fish, checked against userData.fish, rather than through
 * billing. It shows a banner and price until the hero is owned; after that a click only selects
 * the hero. SelectHero uses StoreHeroChoice to uncheck every button, checks this one and stores
 * the hero in Global.instance.characterType.
 */
using UN = UnityEngine;
using UI = UnityEngine.UI;

public class StoreButtonHero : StoreButton
{
    public DataType.HeroType heroType;

    public StoreHeroChoice heroChoice;

    private bool isAlreadyBuy;

    public UN.GameObject imgBanner;
    public UN.GameObject iconCheck;
    public UI.Text priceTag;
    public UN.GameObject guide;

    public UN.GameObject btnGuideBuy;
    public UN.GameObject btnGuideCancel;

    /// <summary>
    /// Hides the base Start but calls it first, so storeItem is looked up before UpdateStoreButton
    /// reads its price.
    /// </summary>
    private void Start()
    {
        base.Start();

        UpdateStoreButton();
    }

    public override void UpdateStoreButton()
    {
        base.UpdateStoreButton();

        // Ownership is read again on each call, so calling this after inventory changes updates
        // the button.
        isAlreadyBuy = DataManager.instance.userData.characterInven.IsAlready(heroType);

        if (isAlreadyBuy)
        {
            imgBanner.SetActive(false);
            this.priceTag.gameObject.SetActive(false);

            if (guide != null)
            {
                btnGuideBuy.SetActive(false);
                btnGuideCancel.SetActive(false);
            }

            // An owned hero is checked only when it is the one stored in Global; other owned
            // heroes are unchecked.
            if (Global.instance.characterType == this.heroType)
            {
                SelectHero(true);
            }
            else
            {
                SelectHero(false);
            }


        }
        else
        {
            imgBanner.SetActive(true);
            this.priceTag.gameObject.SetActive(true);
            // The cast drops any fraction, so a price_value of 300.5 shows as "300".
            this.priceTag.text = (int)storeItem.price_value + "";
            iconCheck.SetActive(false);
        }
    }

    public void OnClickButton()
    {
        if (isAlreadyBuy)
        {
            SelectHero(true);
        }
        else
        {
            // Asks first: OK closes the popup and runs CharacterBuy, and Cancel only closes it.
            // The text fills POP_BUY_USE_FISH with the price.
            UN.GameObject popupObj = PopupUtil.LoadPopup(UN.Resources.Load<UN.GameObject>("PopupPrefab/Popup_Default"),
                TextLocalization.GetLocalText("OK"),        //OK
                (popup) =>
                {
                    popup.OnCloseAction();
                    CharacterBuy();
                },
                TextLocalization.GetLocalText("CANCEL"),    //CANCEL
                popup =>
                {
                    popup.OnCloseAction();
                });

            Util.SetTopCanvas(popupObj);

            PopupUtil.SetPopupContents(popupObj, null, string.Format(TextLocalization.GetLocalText("POP_BUY_USE_FISH"), storeItem.price_value));
        }
    }

    public void CharacterBuy()
    {
        // Fish must be at least the price. With 250 fish and a price of 300, only the
        // POP_FISH_DESC popup appears and nothing changes.
        if (DataManager.instance.userData.fish.GetAmount() >= storeItem.price_value)      //돈 충분
        {

            DataManager.instance.userData.UseGoods(storeItem);
            DataManager.instance.userData.characterInven.AddCharacter(heroType);
            DataManager.instance.userData.characterInven.Save();
            DataManager.instance.userData.fish.Save();

            imgBanner.SetActive(false);
            this.priceTag.gameObject.SetActive(false);

            isAlreadyBuy = true;

            SelectHero(true);

            GameManager.instance.LoadSystemPopup(TextLocalization.GetLocalText("SUCCESS_BUY"));

            ButtonInfo.instance.top.UpdateTopValueAll();

            AnalyticsManager.instance.SendEvent("Store", "BuyHero", "" + this.heroType);

            CloudSaveManager.instance.SaveGame();

            if (guide != null)
	        {
                guide.SetActive(false);
                btnGuideBuy.SetActive(false);
                btnGuideCancel.SetActive(false);
            }
        }
        else
        {
            GameManager.instance.LoadSystemPopup(TextLocalization.GetLocalText("POP_FISH_DESC"));  //돈 부족
        }
    }

    public void SelectHero(bool isSelect)
    {
        if (isSelect)
        {
            // Unchecks every button in the group first so only this hero keeps a check mark.
            heroChoice.ClearHeroChoice();
            iconCheck.SetActive(true);

            Global.instance.characterType = this.heroType;
            DataManager.instance.userData.characterInven.Save();
        }
        else
        {
            iconCheck.SetActive(false);
        }
    }

    public void OnGuideButton()
    {
        if(guide == null)
        {
            return;
        }

        guide.SetActive(true);
    }
}
