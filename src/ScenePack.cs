/// <summary>
/// A scene change kept for later: GameSceneManager loads it instead of the next requested scene.
/// </summary>
public class ScenePack
{
	public GameSceneManager.TYPE sceneType;
	public object param1;
	public object param2;

	public ScenePack(GameSceneManager.TYPE sceneType, object param1, object param2)
	{
		this.sceneType = sceneType;
		this.param1 = param1;
		this.param2 = param2;
	}
}
