/// <summary>
/// Owns the hero and skill tables; both load from Resources/Data when built.
/// </summary>
public class CharacterDataManager
{
	public CharacterDataTable characterTable;
	public SkillDataTable skillTable;

	public CharacterDataManager()
	{
		skillTable = new SkillDataTable();
		characterTable = new CharacterDataTable();
	}
}
