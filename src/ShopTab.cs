/*
 * Base for one shop tab. Subclasses fill in Init and may override ClearItemList. OpenTab and
 * CloseTab only toggle the object, and CloseTab also stops a running item-adding coroutine.
 */
using UN = UnityEngine;
using UI = UnityEngine.UI;

public class ShopTab : UN.MonoBehaviour
{
    public UI.ScrollRect scrollRect;

    public System.Action buyCompleteHandler;

    protected ShopPanel shopPanel;

    /// <summary>
    /// 화면에 아이템 생성할시 한개씩 생성하도록하는 코루틴
    /// </summary>
    public UN.Coroutine itemAddCoroutine;

    private void Start()
    {
        GameManager.instance.SetDragThreshold();
    }

    public virtual void ClearItemList()
    {
        // Iterates from the last child so each DestroyImmediate leaves the indexes still to visit
        // unchanged.
        for (int i = scrollRect.content.childCount - 1; i >= 0; i--)
        {
            UN.Object.DestroyImmediate(scrollRect.content.GetChild(i).gameObject);
        }
    }

    public virtual void Init(int tab)
    {
    }

    //ShopPanel에서 호출
    public virtual void OpenTab()
    {
        gameObject.SetActive(true);
    }

    //ShopPanel에서 호출
    public virtual void CloseTab()
    {
        gameObject.SetActive(false);

        if(itemAddCoroutine != null)
        {
            StopCoroutine(itemAddCoroutine); 
        }
    }
}
