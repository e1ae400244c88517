using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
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
		MadRalvarenRest.Reset();
		MadRalvarenRest.address = _server.Start();
	}

	public void Dispose()
	{
		EngineHost.Reset();
		MadRalvarenRest.Reset();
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

	// Sends one request through call and returns the reply as the game parses it.
	static Dictionary<string, object> Ask(Action<NetworkAPI.OnNetworkResponseDelegate> call)
	{
		bool answered = false;
		bool ok = false;
		string reply = null;
		call((isSuccess, resJson) => { answered = true; ok = isSuccess; reply = resJson; });
		StepUntil(() => answered);
		Assert.True(ok, "reply was not JSON: " + reply);
		return MiniJson.Deserialize(reply) as Dictionary<string, object>;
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

	[Fact]
	public void CouponGrantsFishOncePerUser()
	{
		NetworkAPI api = NetworkAPI.instance;

		var first = Ask(del => api.GetCouponReward("WELCOME100", del));
		Assert.True((bool)first["success"]);
		Assert.Equal(0, Convert.ToInt32(first["detail"]));
		Assert.Equal(100, Convert.ToInt32(first["item"]));

		var again = Ask(del => api.GetCouponReward("WELCOME100", del));
		Assert.False((bool)again["success"]);
		Assert.Equal(2, Convert.ToInt32(again["detail"]));   // coupon_err03: already used

		var unknown = Ask(del => api.GetCouponReward("NO-SUCH-CODE", del));
		Assert.Equal(3, Convert.ToInt32(unknown["detail"])); // coupon_err02: not a coupon
	}

	[Fact]
	public void SaveRowIsBackedUpAndRestored()
	{
		NetworkAPI api = NetworkAPI.instance;

		var none = Ask(del => api.LoadData(del));
		Assert.Equal(2, Convert.ToInt32(none["info"]));     // NO_SERVER_DATA

		byte[] saved = { 1, 2, 3, 250, 0, 42 };
		Util.ES2SaveRow("save_data", saved);
		var backup = Ask(del => api.SaveData(del));
		Assert.True((bool)backup["success"]);
		Assert.Equal(0, Convert.ToInt32(backup["info"]));

		var restore = Ask(del => api.LoadData(del));
		Assert.True((bool)restore["success"]);
		Assert.Equal(0, Convert.ToInt32(restore["info"]));
		Assert.Equal(saved, Convert.FromBase64String((string)restore["detail"]));
	}

	[Fact]
	public void QueuedMailIsConfirmedAndItsFishGranted()
	{
		NetworkAPI api = NetworkAPI.instance;
		Goods fish = DataManager.instance.userData.fish;
		int fishBefore = fish.GetAmount();
		_server.QueueMail(api.userID, (int)NetworkAPI.MAIL_REWARD_TYPE.FISH, 50);

		api.GetMailList();
		StepUntil(() => fish.GetAmount() == fishBefore + 50);

		// Confirmed mail is gone: asking again answers an empty list and grants nothing more.
		api.GetMailList();
		StepUntil(() => !api._networkQueue.Contains((int)NetworkAPI.REQUEST_TYPE.GET_MAIL_LIST));
		Assert.Equal(fishBefore + 50, fish.GetAmount());
	}
}
