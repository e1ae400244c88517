// SceneCharacter: the hero choice, one store button per hero sold in Data/store (store ids 1..5 sell heroes 2..6).
using UnityEngine;

public static partial class Host {
	static partial void BuildCharacter() {
		GameObject canvas = Make("Canvas");
		StoreHeroChoice choice = Make("HeroChoice", canvas.transform).AddComponent<StoreHeroChoice>();
		// The loop fills each of the five slots once, so the bound 5 and the array length must
		// change together.
		choice.buttons = new StoreButtonHero[5];
		for (int i = 0; i < 5; i++) {
			GameObject go = Make("Hero" + (i + 2), choice.transform);
			go.AddComponent<UnityEngine.UI.Button>().onClick.AddPersistentCall(go, "OnClickButton", null);
			StoreButtonHero hero = go.AddComponent<StoreButtonHero>();
			hero.store_item_id = i + 1;
			hero.heroType = (DataType.HeroType)(i + 2);
			hero.heroChoice = choice;
			// Banner and check are stored as GameObjects that start with the texts Locked and
			// Selected, while the price is stored as the text component itself.
			hero.imgBanner = MakeText("Banner", go.transform, "Locked").gameObject;
			hero.iconCheck = MakeText("Check", go.transform, "Selected").gameObject;
			hero.priceTag = MakeText("Price", go.transform);
			choice.buttons[i] = hero;
		}
	}
}
