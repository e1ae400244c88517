/*
 * Keeps the raw "foothold", "villian" and "eventflag" sections of a stage body as JsonData,
 * without parsing them further. Each starts as an empty JsonData. Parse replaces only the sections
 * present in its input, so a null input or a missing key keeps the earlier value.
 */
using UnityEngine;
using LitJson;

public class StageBodyData 
{
    public JsonData footholdData = new JsonData();
    public JsonData villianData = new JsonData();
    public JsonData eventflagData = new JsonData();

    public StageBodyData()
    {
        
    }

    public StageBodyData(JsonData jsonData)
    {
        Parse(jsonData);
    }

    public void Parse(JsonData jsonData)
    {
        if (jsonData == null)
        {
            return;
        }

        if (jsonData.Keys.Contains("foothold"))
        {
            footholdData = jsonData["foothold"];
        }
        if (jsonData.Keys.Contains("villian"))
        {
            villianData = jsonData["villian"];
        }
        if (jsonData.Keys.Contains("eventflag"))
        {
            eventflagData = jsonData["eventflag"];
        }
    }
}
