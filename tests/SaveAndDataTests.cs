/*
 * The constructor gives each test a fresh folder as the data path, resets the engine and starts a
 * new process; Dispose deletes the folder. Save tests write through the game's own objects and
 * read back with new instances, or with Util.ES2Load on save_data, so they check what reached disk
 * rather than what stayed in memory. Table tests build the data managers directly and check
 * counts, lookups and the cross references of the stage, store, hero and skill tables.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

// Saved progress written and read back through the game's own Save/Load methods, and the data
// tables of Resources/Data loaded by their parsers.
[Collection("Engine")]
public class SaveAndDataTests : IDisposable
{
	// persistentDataPath is a folder inside a fresh root, so "../social_data" stays in the root too.
	readonly string _root = Path.Combine(Path.GetTempPath(), "g1tests_" + Guid.NewGuid().ToString("N"));
	readonly string _dataPath;

	public SaveAndDataTests()
	{
		_dataPath = Path.Combine(_root, "data");
		Directory.CreateDirectory(_dataPath);
		EngineHost.DataPath = _dataPath;
		EngineHost.Reset();
		// After this, DataManager.instance and Global.instance are used by the tests without
		// starting the game.
		TestSetup.NewProcess();
	}

	public void Dispose()
	{
		EngineHost.Reset();
		// Only IOException is swallowed, so cleanup of a locked folder does not fail the test.
		try { Directory.Delete(_root, true); } catch (IOException) { }
	}

	// Loads the stage table into DataManager, as DataManager.initData does.
	static void LoadStageTable()
	{
		// A new manager replaces whatever stage table the DataManager held before.
		DataManager.instance.stageDataManager = new StageDataManager();
		DataManager.instance.stageDataManager.LoadStageData();
	}

	[Fact]
	public void GoodsAndIntegerDataAreSavedAndLoadedBack()
	{
		UserData user = new UserData();
		// AddAmount accepts negative amounts: 120 and then -20 leaves 100.
		user.fish.AddAmount(120);
		user.fish.AddAmount(-20);
		user.ice.AddAmount(3);
		user.cleared_stage_no.SetValue(7);
		user.igluLevel.SetValue(2);

		// Save is never called on user, so reading these values into a fresh UserData shows that
		// each AddAmount and SetValue is saved immediately.
		UserData loaded = new UserData();
		loaded.LoadUserData();
		Assert.Equal(100, loaded.fish.GetAmount());
		Assert.Equal(3, loaded.ice.GetAmount());
		Assert.Equal(7, loaded.cleared_stage_no.GetValue());
		Assert.Equal(2, loaded.igluLevel.GetValue());
		// The fish amount is stored under the key "fish" in save_data.
		Assert.Equal(100, Util.ES2Load<int>("save_data", "fish"));
	}

	[Fact]
	public void StageRecordIsSavedAndLoadedBack()
	{
		LoadStageTable();
		// cleared_stage_no is set so that Load can derive the open stage from it.
		DataManager.instance.userData.cleared_stage_no.SetValue(3);

		StageRecord record = new StageRecord();
		StageRecordData data = new StageRecordData();
		data.score = 5400;
		data.totalFish = 4;
		data.retryCount = 2;
		data.isClear = true;
		data.isGotIce = false;
		record.SetStageRecord(3, data);
		record.Save();
		Assert.True(Util.ES2Exists("save_data", "stage_record"));

		StageRecord loaded = new StageRecord();
		loaded.Load();
		StageRecordData back = loaded.GetStageRecord(3);
		Assert.NotNull(back);
		Assert.Equal(5400, back.score);
		Assert.Equal(4, back.totalFish);
		Assert.Equal(2, back.retryCount);
		Assert.True(back.isClear);
		Assert.False(back.isGotIce);
		// A stage with no record gives null, not an empty record.
		Assert.Null(loaded.GetStageRecord(4));
		// The open stage follows cleared_stage_no: three cleared opens the fourth.
		Assert.Equal(4, loaded.openStageKey);
		// The total score sums the recorded scores; with one record, it is that record's 5400.
		Assert.Equal(5400, loaded.GetTotalScore());
	}

	[Fact]
	public void CharacterInventoryKeepsHeroesAndSelection()
	{
		UserData user = DataManager.instance.userData;
		user.characterInven.AddCharacter(DataType.HeroType.HERO_3);
		Global.instance.characterType = DataType.HeroType.HERO_3;
		// Save writes both the owned heroes and the selected hero.
		user.characterInven.Save();

		// NewProcess resets the selected hero to HERO_1, so the HERO_3 seen after Load must come
		// from the save.
		TestSetup.NewProcess();
		Assert.Equal(DataType.HeroType.HERO_1, Global.instance.characterType);
		CharacterInventory loaded = new CharacterInventory();
		loaded.Load();
		Assert.True(loaded.IsAlready(DataType.HeroType.HERO_3));
		Assert.False(loaded.IsAlready(DataType.HeroType.HERO_2));
		// A newly added hero starts at level 1.
		Assert.Equal(1, loaded.GetLevel(DataType.HeroType.HERO_3));
		Assert.Equal(DataType.HeroType.HERO_3, Global.instance.characterType);
	}

	[Fact]
	public void StageTableHasTwoFieldsAndABonusStage()
	{
		LoadStageTable();
		StageDataManager stages = DataManager.instance.stageDataManager;

		// At least 31 stages: the 30 normal stages plus the bonus stage checked below.
		Assert.True(stages.GetStageCount() >= 31);
		Assert.Equal(2, stages.lastFieldNo);
		// lastStageNo equals the count, so the stage keys run from 1 to the count.
		Assert.Equal(stages.GetStageCount(), stages.lastStageNo);

		StageData first = stages.GetData(1);
		Assert.Equal(STAGE_KIND.NORMAL_STAGE, first.stage_kind);
		Assert.Equal(NORMAL_STAGE_TYPE.NORMAL_MAP, first.normal_stage_type);
		Assert.Equal(1, first.field_no);

		// Index 0 gives the whole table. Single also fails if there is not exactly one bonus
		// stage.
		StageData bonus = stages.GetDataList(0).Single(s => s.stage_kind == STAGE_KIND.BONUS_STAGE);
		Assert.StartsWith("stage_bonus_", bonus.fileName);

		// Field 1 holds 25 stages, so key 26 is the first stage of field 2.
		Assert.Equal(25, stages.GetDataList(1).Length);
		Assert.Equal(2, stages.GetData(26).field_no);
		Assert.Equal(30, stages.GetDataList(0).Count(s => s.stage_kind == STAGE_KIND.NORMAL_STAGE));
	}

	[Fact]
	public void StoreTableSplitsFishHeroesAndNoAds()
	{
		StoreDataManager store = new StoreDataManager();

		Assert.Equal(5, store.GetCount(DataType.Item.FISH));
		Assert.Equal(5, store.GetCount(DataType.Item.CHARACTER));
		Assert.Equal(1, store.GetCount(DataType.Item.NO_ADS_ITEM));

		// Fish packs come sorted by amount and are bought with cash under a product id.
		StoreItem smallest = store.GetData(DataType.Item.FISH, 0);
		Assert.Equal(DataType.Goods.CASH, smallest.price_type);
		Assert.False(string.IsNullOrEmpty(smallest.sku));
		// Index 1 holds more fish than index 0, which follows from the sort by amount.
		Assert.True(store.GetData(DataType.Item.FISH, 1).value > smallest.value);

		// Heroes 2 to 6 are bought with fish, found by hero id.
		for (int hero = 2; hero <= 6; hero++)
		{
			// The lookup is by hero id, not by index within the CHARACTER list.
			StoreItem item = store.GetCharacterData(hero);
			Assert.NotNull(item);
			Assert.Equal(DataType.Goods.FISH, item.price_type);
			Assert.True(item.price_value > 0);
		}

		StoreItem noAds = store.GetDataList(DataType.Item.NO_ADS_ITEM)[0];
		// The lookup by id returns the very same object as the list entry.
		Assert.Same(noAds, store.GetData(noAds.store_item_id));
		Assert.Equal(DataType.Goods.CASH, noAds.price_type);
	}

	[Fact]
	public void HeroAndSkillTablesAreLoaded()
	{
		CharacterDataManager characters = new CharacterDataManager();

		for (int hero = 1; hero <= 6; hero++)
		{
			Assert.NotNull(characters.characterTable.GetCharacterTableData((DataType.HeroType)hero, 1));
			// Level 0 reads as level 5.
			Assert.NotNull(characters.characterTable.GetCharacterTableData((DataType.HeroType)hero, 0));
		}

		// Every skill a hero names is in the skill table.
		foreach (CharacterData row in characters.characterTable.dataList)
		{
			// Zero entries mean an empty skill slot and are skipped.
			foreach (int skill in row.skill.Where(s => s != 0))
			{
				Assert.NotNull(characters.skillTable.GetSkillData((SkillData.SkillType)skill));
			}
		}
		// This one skill is checked for its trigger type and for a non-empty name.
		Assert.Equal(SkillData.TriggerType.Passive, characters.skillTable.GetSkillTriggerType(SkillData.SkillType.HeartChargeTermDown));
		Assert.False(string.IsNullOrEmpty(characters.skillTable.GetSkillData(SkillData.SkillType.HeartChargeTermDown).name));
	}
}
