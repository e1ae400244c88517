using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;

// NetworkAPI's requests go through the game's REST client over real HTTP to the server stand-in,
// and the replies come back on the frame loop.
[Collection("Engine")]
public class NetworkTests : IDisposable
{
	readonly GameServerStandIn _server = new GameServerStandIn();
	readonly string _dataPath = Path.Combine(Path.GetTempPath(), "nettests_" + Guid.NewGuid().ToString("N"));

	public NetworkTests()
	{
		EngineHost.Reset();
		Directory.CreateDirectory(_dataPath);
		EngineHost.DataPath = _dataPath;
		TestSetup.NewProcess();
		MadRalvarenRest.address = _server.Start();
	}

	public void Dispose()
	{
		EngineHost.Reset();
		_server.Stop();
		try { Directory.Delete(_dataPath, true); } catch (IOException) { }
	}

	// Runs frames until done() holds, for at most 10 s of wall time.
	static void StepUntil(Func<bool> done)
	{
		var watch = Stopwatch.StartNew();
		while (!done() && watch.ElapsedMilliseconds < 10000)
		{
			EngineHost.Step();
			Thread.Sleep(2);
		}
		Assert.True(done(), "no reply within 10 s");
		Assert.True(EngineHost.LastError == null, "a frame threw: " + EngineHost.LastError);
	}

	[Fact]
	public void ServerTimeIsFetchedWhenNetworkApiWakes()
	{
		long before = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		NetworkAPI api = NetworkAPI.instance;
		Assert.Equal(0, api.serverTime);

		StepUntil(() => api.serverTime != 0);

		long after = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		Assert.InRange(api.serverTime, before - 1000, after + 2000);
	}
}
