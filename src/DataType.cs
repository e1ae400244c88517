/// <summary>
/// Holder of the game's shared enums. Item and Goods are read from the data tables by number
/// (ITEM_TYPE, PURCHASE_TYPE, item_type), so their numbers must match Resources/Data/store.json.
/// </summary>
public class DataType
{
	/// <summary>
	/// Currencies and price types (store.json PURCHASE_TYPE).
	/// </summary>
	public enum Goods
	{
		NONE = 0,
		FISH = 1,
		ICE = 2,
		CASH = 3,
	}

	/// <summary>
	/// Hero ids (character_id, hero.json CHARACTER_ID); 1 to 6 have localized names CHARACTER_NAME_n.
	/// </summary>
	public enum HeroType
	{
		NONE = 0,
		HERO_1 = 1,
		HERO_2 = 2,
		HERO_3 = 3,
		HERO_4 = 4,
		HERO_5 = 5,
		HERO_6 = 6,
	}

	/// <summary>
	/// Item types (store.json ITEM_TYPE, mail item_type).
	/// </summary>
	public enum Item
	{
		NONE = 0,
		FISH = 1,
		ICE = 2,
		CHARACTER = 3,
		NO_ADS_ITEM = 4,
		MAX,
	}
}
