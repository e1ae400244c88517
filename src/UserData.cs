/*
 * Gathers the player's saved state, most of it backed by ES2 entries: fish and ice currencies,
 * cleared-stage and igloo counters, stage records, the character inventory, purchase and sharing
 * flags, and account and social ids. InitUserData builds fresh stores and resets Global's stage
 * selection. LoadUserData fills the stores once from storage, and SaveUserData writes them back.
 * The purchase and reward methods act on DataManager.instance.userData rather than on this object,
 * and each currency change goes through Goods.AddAmount, which saves at once.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class UserData
{
    string _account_id;
    string _facebook_id;
    string _google_id;
    bool _google_logIn;

    string _apple_id;
    bool _apple_logIn;

    public string nick_name;

    public Goods fish;
    public Goods ice;

    public IntegerData cleared_stage_no;

    public StageRecord stageRecord;

    public CharacterInventory characterInven;

    public IntegerData igluLevel;

    public string LoginTime;

    public int _raceBestScore;

    public int lastClear_Challenge = 0;

    public int normalRankBeforePlay = 0;

    public int stageBeforePlay = 0;

    public bool isLoaded;

    /// <summary>
    /// Each _loaded_ flag records whether its value has been read from storage. The matching
    /// properties below read once, cache the value, and write through on set.
    /// </summary>
    bool _loaded_is_social_sharing_used;
    bool _is_social_sharing_used;

    bool _loaded_all_in_one_package_purchased;
    bool _is_all_in_one_package_purchased;

    bool _loaded_starter_package_purchased;
    bool _is_starter_package_purchased;

    bool _loaded_unlock_no_ads;
    bool _unlock_no_ads;

    public UserData()
    {
        InitUserData();
    }

    /// <summary>
    /// Creating or resetting user data also sets Global's current, target and next stage keys and
    /// its current and last-selected stage and field values to 0.
    /// </summary>
    public void InitUserData()
    {
        fish = new Goods("fish");
        ice = new Goods("ice");

        cleared_stage_no = new IntegerData("cleared_stage_no");

        igluLevel = new IntegerData("igluLevel");

        stageRecord = new StageRecord();
        characterInven = new CharacterInventory();

        // -1 marks that there is no race best score yet.
        _raceBestScore = -1;

        lastClear_Challenge = 0;

        normalRankBeforePlay = 0;

        stageBeforePlay = 0;


        isLoaded = false;

        _is_all_in_one_package_purchased = false;
        _is_starter_package_purchased = false;
        _is_social_sharing_used = false;
        _unlock_no_ads = false;

        _loaded_all_in_one_package_purchased = false;
        _loaded_starter_package_purchased = false;
        _loaded_is_social_sharing_used = false;
        _loaded_unlock_no_ads = false;

        Global.instance.currentStageKey = 0;
        Global.instance.targetStageKey = 0;
        Global.instance.nextStageKey = 0;
        Global.instance.currentFieldNo = 0;
        Global.instance.lastSelectStage = 0;
        Global.instance.lastSelectField = 0;
    }

    /// <summary>
    /// Each part writes its own ES2 entry. The Goods, stage record and inventory saves also update
    /// last_save_time when the server time is non-zero.
    /// </summary>
    public void SaveUserData()
    {
        fish.Save();
        ice.Save();

        igluLevel.Save();

        cleared_stage_no.Save();

        stageRecord.Save();

        characterInven.Save();

    }

    public void LoadUserData()
    {
        // Runs at most once per instance; InitUserData clears the flag, which allows a later
        // reload.
        if (isLoaded)
        {
            return;
        }

        // 로드해야하는 데이터는 여기에
        // 구한 펭귄 및 화폐

        igluLevel.Load();
        fish.Load();
        ice.Load();

        // cleared_stage_no must load before stageRecord, because StageRecord's load reads it from
        // DataManager.instance.userData to set the open stage.
        cleared_stage_no.Load();
        nick_name = GPGSManager.instance.gpgsName;

        stageRecord.Load();

        characterInven.Load();

        isLoaded = true;
    }

    /// <summary>
    /// Not cached: every get and set goes straight to the save_data entry.
    /// </summary>
    public long last_save_time
    {
        get
        {
            return Util.ES2Load<long>("save_data", "last_save_time", 0);
        }
        set
        {
            Util.ES2Save<long>("save_data", "last_save_time", value);
        }
    }

    public bool is_social_sharing_used
    {
        get
        {
            if (!_loaded_is_social_sharing_used)
            {
                _loaded_is_social_sharing_used = true;

                _is_social_sharing_used = Util.ES2Load<bool>("save_data", "is_social_sharing_used", false);
            }

            return _is_social_sharing_used;
        }
        set
        {
            _is_social_sharing_used = value;
            Util.ES2Save<bool>("save_data", "is_social_sharing_used", _is_social_sharing_used);
        }
    }

    public bool is_all_in_one_package_purchased
    {
        get
        {
            if (!_loaded_all_in_one_package_purchased)
            {
                _loaded_all_in_one_package_purchased = true;

                _is_all_in_one_package_purchased = Util.ES2Load<bool>("save_data", "is_all_in_one_package_purchased", false);
            }

            return _is_all_in_one_package_purchased;
        }
        set
        {
            _is_all_in_one_package_purchased = value;
            Util.ES2Save<bool>("save_data", "is_all_in_one_package_purchased", _is_all_in_one_package_purchased);
        }
    }

    public bool is_starter_package_purchased
    {
        get
        {
            if (!_loaded_starter_package_purchased)
            {
                _loaded_starter_package_purchased = true;

                _is_starter_package_purchased = Util.ES2Load<bool>("save_data", "is_starter_package_purchased", false);
            }

            return _is_starter_package_purchased;
        }
        set
        {
            _is_starter_package_purchased = value;
            Util.ES2Save<bool>("save_data", "is_starter_package_purchased", _is_starter_package_purchased);
        }
    }

    public bool unlock_no_ads
    {
        get
        {
            if (!_loaded_unlock_no_ads)
            {
                _loaded_unlock_no_ads = true;

                _unlock_no_ads = Util.ES2Load<bool>("save_data", "unlock_no_ads", false);
            }

            return _unlock_no_ads;
        }
        set
        {
            _unlock_no_ads = value;
            Util.ES2Save<bool>("save_data", "unlock_no_ads", _unlock_no_ads);
        }
    }


    public string account_id
    {
        get
        {
            // Reloads from account_data whenever the cached id is null or empty, so an empty
            // stored id is read again on each get.
            if (_account_id == null || _account_id == string.Empty)
            {
                _account_id = Util.ES2Load<string>("account_data", "account_id", string.Empty);
            }

            return _account_id;
        }
        set
        {
            _account_id = value;
            Util.ES2Save<string>("account_data", "account_id", _account_id);
        }
    }


    public string facebook_id
    {
        get
        {
            // Loads only while the cache is null. Since the load default is an empty string, a
            // missing entry is cached as empty and not read again.
            if (_facebook_id == null)
            {
                _facebook_id = Util.ES2Load<string>("../social_data", "facebook_id", string.Empty);
            }

            return _facebook_id;
        }
        set
        {
            _facebook_id = value;
            Util.ES2Save<string>("../social_data", "facebook_id", _facebook_id);
        }
    }

    public string google_id
    {
        get
        {
            if (_google_id == null)
            {
                _google_id = Util.ES2Load<string>("../social_data", "google_id", string.Empty);
                
            }

            return _google_id;
        }
        set
        {
            _google_id = value;
            Util.ES2Save<string>("../social_data", "google_id", _google_id);
        }
    }

    public bool google_logIn
    {
        get
        {
            // Unlike the id properties, this reads storage on every get.
            _google_logIn = Util.ES2Load<bool>("../social_data", "google_logIn", false);

            return _google_logIn;
        }

        set
        {
            _google_logIn = value;
            Util.ES2Save<bool>("../social_data", "google_logIn", _google_logIn);
        }
    }

    public string apple_id
    {
        get
        {
            if (_apple_id == null)
            {
                _apple_id = Util.ES2Load<string>("../social_data", "apple_id", string.Empty);
            }

            return _apple_id;
        }
        set
        {
            _apple_id = value;
            Util.ES2Save<string>("../social_data", "apple_id", _apple_id);
        }
    }

    public bool apple_logIn
    {
        get
        {
            _apple_logIn = Util.ES2Load<bool>("../social_data", "apple_logIn", false);

            return _apple_logIn;
        }

        set
        {
            _apple_logIn = value;
            Util.ES2Save<bool>("../social_data", "apple_logIn", _apple_logIn);
        }
    }

    public bool IsNewUser()
    {
        return true;
    }

    /// <summary>
    /// True only when the chosen currency covers conditionVal; CASH and any other type give false.
    /// Example: 100 fish with conditionVal 100 is true, while 99 fish is false.
    /// </summary>
    public bool CheckMoney(DataType.Goods type, int conditionVal)
    {
        switch(type)
        {
            case DataType.Goods.FISH:
                {
                    if(DataManager.instance.userData.fish.GetAmount()>= conditionVal)
                    {
                        return true;
                    }
                }
                break;

            case DataType.Goods.ICE:
                {
                    if (DataManager.instance.userData.ice.GetAmount() >= conditionVal)
                    {
                        return true;
                    }
                }
                break;

            case DataType.Goods.CASH:
                {

                }
                break;
        }
        return false;
    }

    /// <summary>
    /// Applies each package item in order, then shows the success popup and refreshes the top bar
    /// and, if the shop is open, its buttons.
    /// </summary>
    public void ApplyPackage(PackageInfo pkgInfo)
    {
        for (int i = 0; i < pkgInfo.items.Length; i++)
        {
            PackageItem pkgItem = pkgInfo.items[i];

            switch (pkgItem.itemType)
            {
                case DataType.Item.FISH:
                    // AddAmount already saves, so the following Save writes the same value again.
                    DataManager.instance.userData.fish.AddAmount(pkgItem.itemValue);
                    DataManager.instance.userData.fish.Save();
                    break;

                case DataType.Item.CHARACTER:
                    // An owned character is converted into fish worth its store price.
                    // Convert.ToInt32 rounds to the nearest integer with ties to even, so 149.5
                    // gives 150 and 148.5 gives 148. Otherwise the character is added at level 1
                    // and the inventory is saved.
                    if (DataManager.instance.userData.characterInven.IsAlready(pkgItem.itemValue) == true)
                    {
                        StoreItem item = DataManager.instance.storeDataManager.GetCharacterData(pkgItem.itemValue);
                        DataManager.instance.userData.fish.AddAmount(System.Convert.ToInt32(item.price_value));
                        DataManager.instance.userData.fish.Save();
                    }
                    else
                    {
                        DataManager.instance.userData.characterInven.AddCharacter(pkgItem.itemValue);
                        DataManager.instance.userData.characterInven.Save();
                    }
                    break;

                case DataType.Item.NO_ADS_ITEM:
                    // Setting the property writes it to storage at once.
                    DataManager.instance.userData.unlock_no_ads = true;
                    break;
            }
        }



        GameManager.instance.LoadSystemPopup(TextLocalization.GetLocalText("SUCCESS_BUY"), null);
        ButtonInfo.instance.top.UpdateTopValueAll();
        
        if (ShopPanel.instance != null) ShopPanel.instance.UpdateStoreButtons();
    }



    public bool ApplyItem(StoreItem item)
    {
        return ApplyItem(item.item_type, item.value);
    }


    public bool ApplyItem(PostData post)
    {
        return ApplyItem(post.item_type, post.count);
    }

    /// <summary>
    /// Returns false for item types without a case here. FISH and ICE add count and save through
    /// AddAmount.
    /// </summary>
    public bool ApplyItem(DataType.Item type, int count)
    {
        switch (type)
        {
            case DataType.Item.FISH:
                {
                    DataManager.instance.userData.fish.AddAmount(count);

                    return true;
                }

            case DataType.Item.ICE:
                {
                    DataManager.instance.userData.ice.AddAmount(count);

                    return true;
                }

            case DataType.Item.CHARACTER:
                {
                    // For characters, count is used as the character id, added at level 1.
                    DataManager.instance.userData.characterInven.AddCharacter(count);

                    DataManager.instance.userData.characterInven.Save();

                    return true;
                }
        }

        return false;
    }

    /// <summary>
    /// The (int) cast truncates the price, so 99.9 becomes 99.
    /// </summary>
    public bool UseGoods(StoreItem item)
    {
        return UseGoods(item.price_type, (int)item.price_value);
    }

    /// <summary>
    /// Subtracts by adding the negative value, which also saves; it does not compare against the
    /// balance, which is what CheckMoney does. Other currency types return false without spending
    /// anything.
    /// </summary>
    public bool UseGoods(DataType.Goods type, int value)
    {
        switch(type)
        {
            case DataType.Goods.FISH:
                {
                    DataManager.instance.userData.fish.AddAmount(-value);
                    return true;
                }

            case DataType.Goods.ICE:
                {
                    DataManager.instance.userData.ice.AddAmount(-value);
                    return true;
                }
        }

        return false;
    }





    public bool isAlreadyCutScene(int indexField)
    {
        // 컷씬 없앰
        return true;
    }
}
