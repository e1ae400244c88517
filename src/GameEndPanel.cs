/// <summary>
/// Base of the stage clear and game over panels: the data manager they read and write, and the hook
/// where each fills in its result data.
/// </summary>
public class GameEndPanel : IngameController
{
	protected DataManager dataManager;

	/// <summary>
	/// The panels add their own figures after calling this.
	/// </summary>
	protected virtual void SettingData()
	{
		dataManager = DataManager.instance;
	}
}
