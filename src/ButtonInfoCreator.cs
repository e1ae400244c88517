/*
 * Ensures a ButtonInfo exists: when none is found, it instantiates the prefab under this object's
 * parent, resets its position and scale, and then destroys itself.
 */
using UnityEngine;

/// <summary>
/// 버튼 클래스 부모 객체가 불변성인 구조를 위해서 생성한 스크립
/// </summary>
public class ButtonInfoCreator : MonoBehaviour {
    public GameObject prefButtonInfo;

    void Awake()
    {
        ButtonInfo btnInfo = FindObjectOfType(typeof(ButtonInfo)) as ButtonInfo;
        if (btnInfo == null)
        {
            GameObject obj = Instantiate(prefButtonInfo);
            obj.transform.SetParent(transform.parent);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = prefButtonInfo.transform.localScale;

            Destroy(this.gameObject);
        }
    }
}
