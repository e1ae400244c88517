/*
 * Reads a stage header's version and length from JSON, keeping the defaults for absent keys.
 * Versions that sort before "0.1.0" as text get a fixed scroll speed of 2. Later versions leave
 * scrollSpeed as it was, which is 0 on a new object.
 */
using UnityEngine;
using LitJson;

public class StageHeaderData
{
    public string version = "0.0.0";
    public float mapLength;
    public float scrollSpeed;

    public StageHeaderData()
    {
        
    }

    public StageHeaderData(JsonData jsonData)
    {
        this.Parse(jsonData);
    }

    public void Parse(JsonData jsonData)
    {
        if (jsonData.Keys.Contains("version"))
        {
            this.version = JsonIO.getStringValue(jsonData, "version", string.Empty);
        }

        if (jsonData.Keys.Contains("length"))
        {
            this.mapLength = JsonIO.getFloatValue(jsonData, "length");
        }

        // Compares version text as strings, not numerically; the default "0.0.0" sorts before
        // "0.1.0" and so gets speed 2.
        if (this.version.CompareTo("0.1.0") >= 0)
        {
        }
        else
        {
            this.scrollSpeed = 2;
        }
    }
}
