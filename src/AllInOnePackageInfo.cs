/// <summary>
/// The all-in-one package: fish, two heroes and the removal of ads.
/// </summary>
public class AllInOnePackageInfo : PackageInfo
{
	public AllInOnePackageInfo()
	{
		itemId = 13;
		price = 11000;
		sku = "all_in_one_package";
		items = new PackageItem[]
		{
			new PackageItem(DataType.Item.FISH, 1000),
			new PackageItem(DataType.Item.CHARACTER, (int)DataType.HeroType.HERO_3),
			new PackageItem(DataType.Item.CHARACTER, (int)DataType.HeroType.HERO_4),
			new PackageItem(DataType.Item.NO_ADS_ITEM, 1),
		};
	}
}
