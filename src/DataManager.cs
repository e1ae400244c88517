/*
 * A scene-level singleton that owns the game's data managers and the current UserData, and offers
 * lookups into them that tolerate missing pieces. The instance comes either from the lazy instance
 * getter, which adds the component to a new GameObject, or from DataManagerCreator. Awake
 * registers only the first one, creates UserData and asks the Android native utility for locale
 * info; the callback stores the country code. initData builds the managers once per load cycle,
 * and ReInitData clears the flag so they are rebuilt. The lookup helpers return null when the
 * manager or table they read is not yet in place.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using SA.Common.Pattern;

public class DataManager : MonoBehaviour
{
    private static DataManager _instance = null;
    public MapDataManager mapDataManager;
    public StageDataManager stageDataManager;
    public StoreDataManager storeDataManager;
    public CharacterDataManager characterDataManager;
    public ServerSettingData serverData;
    public CloudSaveManager cloudSaveManager;

    protected UserData _userData;
    public UserData userData
    {
        set
        {
            _userData = value;
        }
        get
        {
            return _userData;
        }
    }

    private bool isLoaded = false;
    /// <summary>
    /// Stays "EN" until the locale callback replaces it with the device country code.
    /// </summary>
    public string country = "EN";

    public static DataManager instance
    {
        get
        {
            // Adding the component runs Awake at once, which assigns _instance, so the getter
            // returns the new object rather than null.
            if (_instance == null)
            {
                GameObject go = new GameObject("DataManager");
                go.AddComponent<DataManager>();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        // A later DataManager leaves the registered one in place; it does not register itself,
        // create user data or listen for locale events.
        if (_instance != null)
        {
            return;
        }
        _instance = this;

        userData = new UserData();

        // The handler unsubscribes itself on its first call, so the locale is stored once per
        // subscription.
        AndroidNativeUtility.LocaleInfoLoaded += LocaleInfoLoaded;
        AndroidNativeUtility.Instance.LoadLocaleInfo();

    }

    private void LocaleInfoLoaded(AN_Locale locale)
    {
        EFDebug.Log("Locale Indo:" + locale.CountryCode + "/" + locale.DisplayCountry + "  :   " + locale.LanguageCode + "/" + locale.DisplayLanguage);
        AndroidNativeUtility.LocaleInfoLoaded -= LocaleInfoLoaded;
        country = locale.CountryCode;
    }

    public void ReInitData()
    {
        // Clearing the flag lets initData rebuild every manager, replacing the earlier objects.
        isLoaded = false;
        initData();
    }

    public void initData()
    {
        if (!isLoaded)
        {
            isLoaded = true;
            TextLocalization.ReLoadLanguageData();
            // stageDataManager is assigned before LoadStageData runs because each StageData reads
            // the file list through DataManager.instance.stageDataManager. Loading first would
            // make that lookup find no manager or an older one.
            mapDataManager = new MapDataManager();
            stageDataManager = new StageDataManager();
            stageDataManager.LoadStageData();
            storeDataManager = new StoreDataManager();
            characterDataManager = new CharacterDataManager();
            serverData = new ServerSettingData();
            StageMapManager.instance.Init();
            BillingManager.init();
        }
    }

    public string GetCharacterName(int type)
    {
        return GetCharacterName((DataType.HeroType)type);
    }


    public string GetCharacterName(DataType.HeroType type)
    {
        // These checks let callers ask for names before initData has run; they get null instead of
        // an exception.
        if (characterDataManager == null)
        {
            return null;
        }
        if(characterDataManager.characterTable == null)
        {
            return null;
        }
        return characterDataManager.characterTable.GetCharacterName(type);
    }


    public CharacterData GetCharacterTableData(int type, int level)
    {
        return GetCharacterTableData((DataType.HeroType)type, level);
    }
    public CharacterData GetCharacterTableData(DataType.HeroType type, int level)
    {
        if (characterDataManager == null)
        {
            return null;
        }
        if (characterDataManager.characterTable == null)
        {
            return null;
        }
        return characterDataManager.characterTable.GetCharacterTableData(type, level);
    }

    public HttpData_Character GetCharacterInvenData(DataType.HeroType type)
    {
        return GetCharacterInvenData((int)type);
    }

    public HttpData_Character GetCharacterInvenData(int character_id)
    {
        // Returns null while there is no user data or character inventory; otherwise it defers to
        // the inventory's lookup by character id.
        if (userData == null)
        {
            return null;
        }
        if (userData.characterInven == null)
        {
            return null;
        }
        return userData.characterInven.GetCharacterInvenData(character_id);
    }

    //특정 캐릭터 판매 데이터 리턴
    public StoreItem GetSaleDataCharacter(int findValue)
    {
        // A linear scan that matches each store item's value against the character id. It reads
        // storeDataManager directly, so initData must have run first.
        List<StoreItem> characterItems = storeDataManager.GetDataList(DataType.Item.CHARACTER);
        for (int i = 0; i < characterItems.Count; i++)
        {
            if (characterItems[i].value == findValue)
            {
                return characterItems[i];
            }
        }
        return null;
    }
}

public class DataManagerCreator : MonoBehaviour
{
    private void Awake()
    {
        // Looks for any existing DataManager in the scene before deciding whether to host one.
        DataManager ctr = FindObjectOfType(typeof(DataManager)) as DataManager;
        if (ctr == null)
        {
            // With none present, this object becomes the DataManager host, and the new component's
            // Awake registers the singleton.
            gameObject.AddComponent(typeof(DataManager));
        }
        else
        {
            // When one already exists, the parent object is destroyed immediately, taking this
            // creator with it as a child.
            DestroyImmediate(transform.parent.gameObject);
        }
    }
}
