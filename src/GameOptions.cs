/*
 * Keeps the player's settings: sound, music, push, account id, notification count and tilt mode.
 * They are stored as JSON text under the "options" key of "config_data" through Util.ES2Save and
 * ES2Load. The constructor loads at once, and when nothing is stored it writes the current
 * defaults back, so later loads find a record. SaveOptions wraps the fields as
 * {"data":{"option_setting":{...}}}, the exact shape LoadOptions reads.
 */
using UnityEngine;
using LitJson;


public class GameOptions {

    public enum TILT_MODE
    {
        DEGREE_0,
        DEGREE_15,
        DEGREE_30,
        DEGREE_45,
        JOYSTICK,
        MAX
    }

    

    /// <summary>
    /// These initializers apply only until a stored record is read; a record that lacks a field
    /// gives that field the read fallback instead.
    /// </summary>
    public bool isFxSoundOn = true;
    public bool isBgmOn = true;
    public bool isPushOn = true;
    public string snsAccountId = string.Empty;
    public int newNotificationCount = 0;
    public TILT_MODE tiltMode = TILT_MODE.JOYSTICK;

    public GameOptions()
    {
        LoadOptions();
    }

    public void LoadOptions()
    {
        string aJsonText = Util.ES2Load<string>("config_data", "options");
        // With no stored text, the field defaults are saved and kept as they are.
        if (aJsonText == null)
        {
            SaveOptions();
            return;
            
        }
        LitJson.JsonData jsonData = JsonIO.getTextToJsonData(aJsonText);
        if (jsonData == null)
        {
            return;
        }
        if (jsonData.Keys.Contains("data"))
        {
            JsonData data = jsonData["data"];
            if(data.Keys.Contains("option_setting"))
            {
                JsonData optionData = data["option_setting"];
                // The read fallbacks differ from the field initializers. A record lacking isBgmOn
                // turns music off, and a missing tiltMode gives DEGREE_30 rather than JOYSTICK.
                isFxSoundOn = JsonIO.getBoolValue(optionData, "isFxSoundOn", false);
                isBgmOn = JsonIO.getBoolValue(optionData, "isBgmOn", false);
                isPushOn = JsonIO.getBoolValue(optionData, "isPushOn", false);
                snsAccountId = JsonIO.getStringValue(optionData, "snsAccountId");
                newNotificationCount = JsonIO.getIntValue(optionData, "newNotificationCount", 0);
                // The mode is stored as its int; a value outside the enum still casts without
                // error, to an unnamed TILT_MODE.
                tiltMode = (TILT_MODE)JsonIO.getIntValue(optionData, "tiltMode", (int)TILT_MODE.DEGREE_30);
                EFDebug.Log("Loaded Option\nisBgmOn: "+ isBgmOn + "\nisFxSoundOn: " + isFxSoundOn + "\nsnsAccountId: " + snsAccountId + "\ntiltMode: " + tiltMode
                    + "\nisPushOn: "+ isPushOn);
            }
        }
    }

    public void SaveOptions()
    {
        LitJson.JsonWriter writer = new JsonWriter();
        writer.PrettyPrint = true;

        writer.WriteObjectStart();

        writer.WritePropertyName("data");
        writer.WriteObjectStart();
        // ToJsonData writes only the "option_setting" property and its object, so it must be
        // called inside an already open object, as here.
        ToJsonData(writer);
        writer.WriteObjectEnd();

        writer.WriteObjectEnd();

        Util.ES2Save<string>("config_data", "options", writer.TextWriter.ToString());
    }

    public void ToJsonData(LitJson.JsonWriter writer)
    {
        writer.WritePropertyName("option_setting");
        writer.WriteObjectStart();

        writer.WritePropertyName("isFxSoundOn");
        writer.Write(isFxSoundOn);
        writer.WritePropertyName("isBgmOn");
        writer.Write(isBgmOn);
        writer.WritePropertyName("isPushOn");
        writer.Write(isPushOn);
        writer.WritePropertyName("snsAccountId");
        writer.Write(snsAccountId);
        writer.WritePropertyName("newNotificationCount");
        writer.Write(newNotificationCount);
        writer.WritePropertyName("tiltMode");
        writer.Write((int)(tiltMode));

        writer.WriteObjectEnd();
    }
}
