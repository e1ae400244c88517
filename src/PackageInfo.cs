using System;

/// <summary>
/// An in-app package: the id and price (won) sent with the purchase, its Play product id, and
/// what it grants (UserData.ApplyPackage).
/// </summary>
[Serializable]
public class PackageInfo
{
	public int itemId;
	public int price;
	public string sku;
	public PackageItem[] items = new PackageItem[0];
}
