/*
 * Shared fields for one shop entry: price and its goods type, display widgets, and productId,
 * which stays -1 until set.
 */
using UN = UnityEngine;
using UI = UnityEngine.UI;

public class ShopItem : UN.MonoBehaviour
{
    protected float price;
    protected DataType.Goods priceType;

    public UI.Text priceText;

    public UI.Image goodsIconImage;

    public UI.Text goodsIconText;

    [UN.HideInInspector]
    public int productId = -1;
}
