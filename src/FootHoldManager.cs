using System.Collections.Generic;
using UnityEngine;

public class FootHoldManager : MonoBehaviour // 단순히 foothold를 관리하는 매니저
{
    /// <summary>
    /// The map manager.
    /// </summary>
    public MapEditManager mapManager;
    public Sprite[] thumbImageList;
 
    [HideInInspector] public FootHold.TYPE selectedObjTypeNo;
    /// <summary>
    /// 최근 맵 만들 때 사용된 핸설 오브젝트 정보.
    /// </summary>
    [HideInInspector] public GameObject selectedObject;

    [HideInInspector, SerializeField]
    List<GameObject> lastObject = new List<GameObject>(); // 최근 생성 오브젝트 리스트.
    public static int objId = 0; 

    public GameObject CreateObject(GameObject prefObj, Vector3 position)
    {
        GameObject go = Instantiate(prefObj);
        go.name = prefObj.name;
        go.transform.SetParent(transform);
        go.GetComponent<FootHold>().type = prefObj.GetComponent<FootHold>().type;
        go.transform.localScale = prefObj.transform.localScale;
        // Depth is forced to 0 so every piece lands on one plane.
        position.z = 0;
        go.transform.position = position;

        // Post-increment: with objId at 5 this piece gets 5 and the next gets 6.
        go.GetComponent<FootHold>().objId = objId++;

        return go;
    }
    public void AddObjectToLast(GameObject obj)
    {
        lastObject.Add(obj);
        GG.AllObjectManager.AddObjectToLast(obj);
    }
    public void RemoveLastObject()
    {
        if (lastObject.Count > 0)
        {
            GameObject obj = lastObject[lastObject.Count - 1];
            lastObject.RemoveAt(lastObject.Count - 1);
            DestroyImmediate(obj);
        }
        // The shared history is popped even when this list was already empty.
        GG.AllObjectManager.RemoveLastObject();

    }
    /// <summary>
    /// 현재 맵을 다 날림 아주 위험한 방법이니 신중하게 사용.
    /// </summary>
    public void ClearMap()
    {
        int i = transform.childCount;
        // Counts down because each immediate destroy removes a child and shifts the later indices.
        while (i-- > 0)
        {
            GameObject obj = transform.GetChild(i).gameObject;
            DestroyImmediate(obj.gameObject);
        }

        // Entries would otherwise point at destroyed pieces.
        lastObject.Clear();
    }
    public void ObjIdReAssign() //맵 로딩 후에 objId를 재할당하여 objId 체계화
    {
        objId = 0;
        // Ids follow child order from 0; afterwards objId equals childCount, so new pieces
        // continue the sequence.
        for (int i = 0; i < transform.childCount; i++, objId++)
        {
            FootHold fObject = transform.GetChild(i).GetComponent<FootHold>();

            fObject.objId = objId;
          
        }
    }
}
