using System;

/// <summary>
/// One entry of a package: FISH (itemValue = amount), CHARACTER (itemValue = hero id) or
/// NO_ADS_ITEM.
/// </summary>
[Serializable]
public class PackageItem
{
	public DataType.Item itemType;
	public int itemValue;

	public PackageItem(DataType.Item itemType, int itemValue)
	{
		this.itemType = itemType;
		this.itemValue = itemValue;
	}
}
