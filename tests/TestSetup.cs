using System.Collections.Generic;
using System.Reflection;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestSetup
{
	// A start of the game is a new process; tests restart in one, so the host and the game's static state go back first.
	public static void NewProcess()
	{
		Host.Stop();
		const BindingFlags statics = BindingFlags.Static | BindingFlags.NonPublic;
		typeof(Loading).GetField("_isLoading", statics).SetValue(null, false);
		typeof(TitleSceneManager).GetField("noticesLoaded", statics).SetValue(null, false);
		((Stack<GameSceneManager.TYPE>)typeof(GameSceneManager).GetField("m_sceneStack", statics).GetValue(null)).Clear();
		GameSceneManager.m_currentScene = GameSceneManager.TYPE.NONE;
		GameSceneManager.afterLoadScene = null;
		GameSceneManager.m_afterAction = null;
		GameSceneManager.m_FadeInEndCallback = null;
		GameSceneManager.m_FadeOutEndCallback = null;
		typeof(Global).GetField("_instance", statics).SetValue(null, null);
		typeof(MadRalvarenRest).GetField("_instance", statics).SetValue(null, null);
	}
}
