// Stand-in for the Android Native plug-in's Google Play connection (GooglePlayConnection, GPConnectionState): Connect signs the local player in through the sign-in stand-in (UnityEngine.Social), answered on the next frame; no Google service is reached.
using System;
using UnityEngine;

public enum GPConnectionState
{
	STATE_UNCONFIGURED,
	STATE_DISCONNECTED,
	STATE_CONNECTING,
	STATE_CONNECTED
}

public class GooglePlayConnection : SA.Common.Pattern.Singleton<GooglePlayConnection>
{
	public static event Action ActionPlayerConnected = delegate { };
	public static event Action ActionPlayerDisconnected = delegate { };
	public static event Action<GPConnectionState> ActionConnectionStateChanged = delegate { };

	private GPConnectionState _state = GPConnectionState.STATE_UNCONFIGURED;

	public bool IsConnected { get { return _state == GPConnectionState.STATE_CONNECTED; } }

	public void Connect()
	{
		if (_state == GPConnectionState.STATE_CONNECTED || _state == GPConnectionState.STATE_CONNECTING) return;
		SetState(GPConnectionState.STATE_CONNECTING);
		// The sign-in stand-in answers on the next frame; a refusal leaves the connection closed.
		Social.localUser.Authenticate(ok => {
			if (_state != GPConnectionState.STATE_CONNECTING) return;
			if (!ok) { SetState(GPConnectionState.STATE_DISCONNECTED); return; }
			GooglePlayManager.Instance.SetPlayer(new GooglePlayerTemplate(StandInPlayer.Id, StandInPlayer.Name));
			Console.WriteLine("[GooglePlay] connected as " + StandInPlayer.Name + " (" + StandInPlayer.Id + ")");
			SetState(GPConnectionState.STATE_CONNECTED);
			ActionPlayerConnected();
		});
	}

	public void Disconnect()
	{
		if (_state == GPConnectionState.STATE_DISCONNECTED || _state == GPConnectionState.STATE_UNCONFIGURED) return;
		bool wasConnected = _state == GPConnectionState.STATE_CONNECTED;
		GooglePlayManager.Instance.SetPlayer(null);
		SetState(GPConnectionState.STATE_DISCONNECTED);
		Console.WriteLine("[GooglePlay] disconnected");
		if (wasConnected) ActionPlayerDisconnected();
	}

	private void SetState(GPConnectionState state)
	{
		_state = state;
		ActionConnectionStateChanged(state);
	}
}

public class GooglePlayManager : SA.Common.Pattern.Singleton<GooglePlayManager>
{
	private GooglePlayerTemplate _player;

	/// <summary>The signed-in player, or null while not connected.</summary>
	public GooglePlayerTemplate player { get { return _player; } }

	internal void SetPlayer(GooglePlayerTemplate p) { _player = p; }
}

public class GooglePlayerTemplate
{
	public GooglePlayerTemplate(string playerId, string name)
	{
		this.playerId = playerId;
		this.name = name;
	}

	public string playerId { get; private set; }
	public string name { get; private set; }
	/// <summary>The player's icon; the stand-in account has no picture.</summary>
	public Texture2D image { get { return null; } }
}

public class GPAchievement
{
}
