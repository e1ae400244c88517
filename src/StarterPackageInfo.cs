/// <summary>
/// The starter package: fish and the second hero.
/// </summary>
public class StarterPackageInfo : PackageInfo
{
	public StarterPackageInfo()
	{
		itemId = 12;
		price = 3300;
		sku = "starter_package";
		items = new PackageItem[]
		{
			new PackageItem(DataType.Item.FISH, 300),
			new PackageItem(DataType.Item.CHARACTER, (int)DataType.HeroType.HERO_2),
		};
	}
}
