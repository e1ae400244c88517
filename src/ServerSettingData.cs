/*
 * Holds one server setting, an ad popup interval in minutes, which starts at 0.
 */
using UnityEngine;
using LitJson;

public class ServerSettingData {

    public int adsPopupIntervalMinute;

    public ServerSettingData()
    {

    }

}
