using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Persistent sound player made on first use: "SOUND_BG_*" names are background music on one looping source,
/// every other name an effect on a second source; the saved options switch each of them off.
/// </summary>
public class AudioManager : MonoBehaviour {
	public const string BG_PREFIX = "SOUND_BG_";
	public const string SOUND_FOLDER = "Sound/";
	public const float FADE_TIME = 0.5f;
	public const float SILENT_VOLUME = 0f;

	private static AudioManager _instance = null;
	public static AudioManager instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject("AudioManager");
				go.AddComponent<AudioManager>();
			}
			return _instance;
		}
	}

	public AudioSource bgmSource;
	public AudioSource fxSource;

	/// <summary>
	/// The background music asked for last, kept while music is switched off so it can start when switched on.
	/// </summary>
	public string currentBgm;
	public float bgmVolume = 1f;

	Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
	Coroutine fadeCoroutine;

	void Awake() {
		if (_instance != null && _instance != this) {
			Destroy(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(gameObject);
		Init();
	}

	/// <summary>
	/// Makes the two sources (once) and applies the saved options.
	/// </summary>
	public void Init() {
		if (bgmSource == null) {
			bgmSource = gameObject.AddComponent<AudioSource>();
			bgmSource.playOnAwake = false;
			bgmSource.loop = true;
		}
		if (fxSource == null) {
			fxSource = gameObject.AddComponent<AudioSource>();
			fxSource.playOnAwake = false;
			fxSource.loop = false;
		}
		bgmSource.mute = !GameManager.instance.options.isBgmOn;
		fxSource.mute = !GameManager.instance.options.isFxSoundOn;
	}

	AudioClip GetClip(string soundName) {
		AudioClip clip;
		if (!clips.TryGetValue(soundName, out clip) || clip == null) {
			clip = Resources.Load<AudioClip>(SOUND_FOLDER + soundName);
			if (clip == null)
				clip = new AudioClip { name = soundName };
			clips[soundName] = clip;
		}
		return clip;
	}

	/// <summary>
	/// Plays a sound by name; onComplete runs when an effect has ended (background music loops and never ends).
	/// </summary>
	public void Play(string soundName, Action onComplete = null) {
		if (string.IsNullOrEmpty(soundName))
			return;
		if (bgmSource == null)
			Init();

		if (soundName.StartsWith(BG_PREFIX)) {
			StopFade();
			currentBgm = soundName;
			bgmSource.clip = GetClip(soundName);
			bgmSource.volume = bgmVolume;
			if (GameManager.instance.options.isBgmOn) {
				bgmSource.mute = false;
				bgmSource.Play();
			} else {
				bgmSource.Stop();
			}
			return;
		}

		AudioClip clip = GetClip(soundName);
		if (GameManager.instance.options.isFxSoundOn) {
			fxSource.clip = clip;
			fxSource.PlayOneShot(clip);
		}
		if (onComplete != null)
			StartCoroutine(CompleteAfter(clip.length, onComplete));
	}

	IEnumerator CompleteAfter(float seconds, Action onComplete) {
		float start = Time.realtimeSinceStartup;
		do {
			yield return null;
		} while (Time.realtimeSinceStartup - start < seconds);
		onComplete();
	}

	/// <summary>
	/// Stops the background music, at once or fading out.
	/// </summary>
	public void StopBG(bool isFade) {
		if (bgmSource == null)
			return;
		StopFade();
		if (isFade && bgmSource.isPlaying)
			fadeCoroutine = StartCoroutine(FadeOut());
		else
			bgmSource.Stop();
		currentBgm = null;
	}

	IEnumerator FadeOut() {
		float from = bgmSource.volume;
		float start = Time.realtimeSinceStartup;
		float t = 0f;
		while (t < 1f) {
			yield return null;
			t = Mathf.Clamp01((Time.realtimeSinceStartup - start) / FADE_TIME);
			bgmSource.volume = Mathf.Lerp(from, 0f, t);
		}
		bgmSource.Stop();
		bgmSource.volume = bgmVolume;
		fadeCoroutine = null;
	}

	void StopFade() {
		if (fadeCoroutine != null) {
			StopCoroutine(fadeCoroutine);
			fadeCoroutine = null;
			bgmSource.volume = bgmVolume;
		}
	}

	/// <summary>
	/// Keeps the music running but silent (game over / clear).
	/// </summary>
	public void BgmVolumeSilent() {
		if (bgmSource == null)
			return;
		StopFade();
		bgmSource.volume = SILENT_VOLUME;
	}

	public void BgmVolumeResume() {
		if (bgmSource == null)
			return;
		StopFade();
		bgmSource.volume = bgmVolume;
	}

	/// <summary>
	/// Switches the background music on or off (stored in the options; the caller saves them).
	/// </summary>
	public void SetEnableBG(bool enable) {
		GameManager.instance.options.isBgmOn = enable;
		if (bgmSource == null)
			Init();
		bgmSource.mute = !enable;
		if (!enable) {
			bgmSource.Stop();
		} else if (!string.IsNullOrEmpty(currentBgm) && !bgmSource.isPlaying) {
			bgmSource.clip = GetClip(currentBgm);
			bgmSource.Play();
		}
	}

	public void SetEnableFX(bool enable) {
		GameManager.instance.options.isFxSoundOn = enable;
		if (fxSource == null)
			Init();
		fxSource.mute = !enable;
	}
}
