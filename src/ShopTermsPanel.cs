/*
 * Terms popup that moves its scroll content to y = -500 after each base open.
 */
using UN = UnityEngine;
using UI = UnityEngine.UI;

public class ShopTermsPanel : CommonPopupPanel
{
    public UI.ScrollRect scrollRect;

    public override void OpenPopup(object param1 = null)
    {
        base.OpenPopup(param1);

        scrollRect.content.anchoredPosition = new UN.Vector2(0, -500);
    }
}
