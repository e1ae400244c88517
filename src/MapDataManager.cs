/*
 * Has no state or behaviour beyond an empty constructor.
 */
using UnityEngine;
using LitJson;

public class MapDataManager
{
    public MapDataManager()
    {
        
    }
}
