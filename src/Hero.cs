using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

/// <summary>
/// The penguin. Once started (GoHero) it stands a moment on the ground, jumps, and lands on the
/// footholds it falls onto, jumping again from each; the device's tilt against
/// PlayManager.initAccel (or the joystick) steers it sideways. Landing on the map's highest
/// foothold clears the stage; falling too far below the last ground or a villain ends it.
/// </summary>
public class Hero : MonoBehaviour
{
	public SkeletonAnimation ani;

	[HideInInspector]
	public EventFlag curEventFlag;
	[HideInInspector]
	public GoldFish curGoldFish;
	/// <summary>
	/// The turtle ridden, if any (no turtle is placed by the maps yet).
	/// </summary>
	[HideInInspector]
	public GameObject mountedTurtle;

	[HideInInspector]
	public bool isOnGround;

	/// <summary>
	/// Seconds the hero takes to climb 10 units of map: the time score's par (PlayManager.GetTimeScore).
	/// </summary>
	public float jumpTimeScale = 2.5f;

	[HideInInspector]
	public bool whaleBust;
	[HideInInspector]
	public float curWhalePower;

	public float jumpHeight = 3f;
	public float gravity = 25f;
	public float groundTime = 0.15f;
	public float tiltSpeed = 15f;
	public float maxSpeedX = 8f;
	public float fallDeathDistance = 8f;
	public float iceWallKnockback = 4f;
	/// <summary>
	/// A bonus mark left this far below the hero without a touch counts as failed.
	/// </summary>
	public float bonusMissDistance = 2f;

	/// <summary>
	/// A full joystick steers like a tilt of this much.
	/// </summary>
	public float joystickScale = 0.5f;

	bool isPlaying;
	bool isDie;
	bool isClear;
	float velocityX;
	float velocityY;
	float groundTimer;
	float lastGroundY;
	float lastGroundX;
	FootHold curFootHold;
	HashSet<BonusScoreMark> missedMarks = new HashSet<BonusScoreMark>();
	List<GoldFish> touchingFish = new List<GoldFish>();

	void Awake()
	{
		if (ani == null)
		{
			ani = GetComponent<SkeletonAnimation>();
		}
	}

	void PlayAnimation(string name, bool loop)
	{
		if (ani != null && ani.state != null)
		{
			ani.state.SetAnimation(0, name, loop);
		}
	}

	/// <summary>
	/// Back to a standing hero; true when the next stage follows the cleared one in the same scene.
	/// </summary>
	public void Init(bool isRelay)
	{
		isPlaying = false;
		isDie = false;
		isClear = false;
		velocityX = 0f;
		velocityY = 0f;
		whaleBust = false;
		curWhalePower = 0f;
		isOnGround = true;
		groundTimer = groundTime;
		ClearCurrentObject();
		if (ani != null)
		{
			ani.timeScale = 1f;
		}
		PlayAnimation("Idle", true);
	}

	/// <summary>
	/// The selected hero's row of the hero table at its owned level: SL_DISTANCE is the jump height,
	/// SL_TIME the time par for 10 units.
	/// </summary>
	public void LoadHeroData()
	{
		DataManager dm = DataManager.instance;
		DataType.HeroType type = Global.instance.characterType;
		int level = 1;
		HttpData_Character owned = dm.GetCharacterInvenData(type);
		if (owned != null && owned.level > 0)
		{
			level = owned.level;
		}

		CharacterData data = dm.GetCharacterTableData(type, level);
		if (data != null)
		{
			if (data.slDistance > 0f)
			{
				jumpHeight = data.slDistance;
			}
			if (data.slTime > 0f)
			{
				jumpTimeScale = data.slTime;
			}
		}
	}

	/// <summary>
	/// Starts the hero on the ground it stands on, and the play-time counter.
	/// </summary>
	public void GoHero()
	{
		isPlaying = true;
		isDie = false;
		isClear = false;
		isOnGround = true;
		groundTimer = groundTime;
		velocityX = 0f;
		velocityY = 0f;
		lastGroundX = transform.position.x;
		lastGroundY = transform.position.y;
		PlayAnimation("Idle", true);

		if (PlayManager.instanceEnabled)
		{
			PlayManager.instance.ResumeIndicator();
		}
	}

	public bool IsDie()
	{
		return isDie;
	}

	public bool IsClear()
	{
		return isClear;
	}

	public bool IsPlaying()
	{
		return isPlaying && !isDie && !isClear;
	}

	void Update()
	{
		if (!IsPlaying() || !PlayManager.instanceEnabled)
		{
			return;
		}
		PlayManager pm = PlayManager.instance;
		if (pm.GetGameStatus() != PlayManager.STATE.PLAY)
		{
			return;
		}

		float dt = Time.deltaTime;
		if (dt <= 0f)
		{
			return;
		}

		Vector3 pos = transform.position;

		// sideways: the steering against the resting tilt, within the horizontal scope
		velocityX = GetSteer() * tiltSpeed;
		if (velocityX > maxSpeedX)
		{
			velocityX = maxSpeedX;
		}
		else if (velocityX < -maxSpeedX)
		{
			velocityX = -maxSpeedX;
		}
		pos.x += velocityX * dt;
		float scope = (mountedTurtle != null ? pm.maxHorizontalScopeTurtle : pm.maxHorizontalScope) * 0.5f;
		if (pos.x > scope)
		{
			pos.x = scope;
		}
		else if (pos.x < -scope)
		{
			pos.x = -scope;
		}

		FootHold landed = null;
		if (isOnGround)
		{
			groundTimer -= dt;
			transform.position = pos;
			if (groundTimer <= 0f)
			{
				Jump();
			}
		}
		else
		{
			float prevY = pos.y;
			velocityY -= gravity * dt;
			pos.y += velocityY * dt;
			if (velocityY <= 0f)
			{
				landed = FindLanding(pos.x, prevY, pos.y);
				if (landed != null)
				{
					pos.y = landed.topY;
				}
			}
			transform.position = pos;
			if (landed != null)
			{
				Land(landed);
			}
		}

		if (isDie || isClear)
		{
			return;
		}

		CheckMissedBonusMarks(pos.y);

		if (!isOnGround && pos.y < lastGroundY - fallDeathDistance)
		{
			Die();
		}
	}

	float GetSteer()
	{
		if (GameManager.instance.options != null && GameManager.instance.options.tiltMode == GameOptions.TILT_MODE.JOYSTICK)
		{
			return PlayManager.instance.joyStick.GetComponent<JoyStick>().valueX * joystickScale;
		}
		float ax = Input.acceleration.x - PlayManager.instance.initAccel.x;
		return ax * PreferenceManager.tiltSensitivity;
	}

	float GetJumpSpeed()
	{
		float height = jumpHeight;
		if (whaleBust)
		{
			height *= curWhalePower > 0f ? curWhalePower : 1f;
		}
		return (float)System.Math.Sqrt(2f * gravity * height);
	}

	void Jump()
	{
		isOnGround = false;
		velocityY = GetJumpSpeed();
		if (whaleBust)
		{
			whaleBust = false;
			curWhalePower = 0f;
		}
		else
		{
			PlayAnimation("Jump", false);
		}
		curFootHold = null;
		PlayManager.instance.ReadyVillian();
	}

	/// <summary>
	/// The highest foothold whose top the feet passed through this frame while falling.
	/// </summary>
	FootHold FindLanding(float x, float prevY, float newY)
	{
		FootHold best = null;
		for (int i = 0; i < FootHold.all.Count; i++)
		{
			FootHold fh = FootHold.all[i];
			if (fh == null || !fh.CanLand())
			{
				continue;
			}
			float top = fh.topY;
			if (top <= prevY + 0.0001f && top >= newY && fh.IsOver(x))
			{
				if (best == null || top > best.topY)
				{
					best = fh;
				}
			}
		}
		return best;
	}

	void Land(FootHold foothold)
	{
		isOnGround = true;
		velocityY = 0f;
		groundTimer = groundTime;
		curFootHold = foothold;
		lastGroundX = transform.position.x;
		lastGroundY = transform.position.y;
		if (ani != null)
		{
			ani.timeScale = 1f;
		}
		PlayAnimation("Land", false);

		foothold.OnTrample();
		PlayManager.instance.OnTrampleHero();

		// fish touched in the air are gained when the hero lands among them
		touchingFish.RemoveAll(f => f == null);
		GoldFish[] fishes = touchingFish.ToArray();
		for (int i = 0; i < fishes.Length; i++)
		{
			if (fishes[i] != null && !fishes[i].isGain)
			{
				fishes[i].OnFlagOn();
			}
		}

		MapManager mapManager = PlayManager.instance.mapManager;
		if (mapManager != null && mapManager.mapLoader != null && mapManager.mapLoader.mapLength > 0f
			&& foothold.topY >= mapManager.mapLoader.mapLength - 0.01f)
		{
			StageClear();
		}
	}

	void CheckMissedBonusMarks(float heroY)
	{
		MapManager mapManager = PlayManager.instance.mapManager;
		if (mapManager == null || mapManager.eventFlagParent == null)
		{
			return;
		}
		Transform parent = mapManager.eventFlagParent;
		for (int i = 0; i < parent.childCount; i++)
		{
			BonusScoreMark mark = parent.GetChild(i).GetComponent<BonusScoreMark>();
			if (mark == null || missedMarks.Contains(mark) || mark == curEventFlag)
			{
				continue;
			}
			if (mark.transform.position.y < heroY - bonusMissDistance)
			{
				missedMarks.Add(mark);
				mark.RemoveMark(0f);
			}
		}
	}

	void OnTriggerEnter2D(Collider2D collision)
	{
		if (!IsPlaying())
		{
			return;
		}

		EventFlag flag = collision.GetComponent<EventFlag>();
		if (flag == null)
		{
			return;
		}

		GoldFish fish = flag as GoldFish;
		if (fish != null)
		{
			curGoldFish = fish;
			if (!touchingFish.Contains(fish))
			{
				touchingFish.Add(fish);
			}
			return;
		}

		curEventFlag = flag;
		BonusScoreMark mark = flag as BonusScoreMark;
		if (mark != null && !missedMarks.Contains(mark))
		{
			missedMarks.Add(mark);
			int before = PlayManager.instance.GetGameScore();
			mark.OnFlagOn();
			if (IndicatorInfo.instanceEnabled && IndicatorInfo.instance.gameScoreText != null)
			{
				IndicatorInfo.instance.AdjustStoryScore(before, PlayManager.instance.GetGameScore());
			}
		}
	}

	void OnTriggerExit2D(Collider2D collision)
	{
		EventFlag flag = collision.GetComponent<EventFlag>();
		if (flag == null)
		{
			return;
		}
		if (flag is GoldFish)
		{
			touchingFish.Remove((GoldFish)flag);
		}
		if (curGoldFish == flag)
		{
			curGoldFish = null;
		}
		if (curEventFlag == flag)
		{
			curEventFlag = null;
		}
	}

	/// <summary>
	/// Hit an ice wall: the climb stops and the hero is thrown back down.
	/// </summary>
	public void CrashIceWall()
	{
		if (!IsPlaying())
		{
			return;
		}
		isOnGround = false;
		if (velocityY > -iceWallKnockback)
		{
			velocityY = -iceWallKnockback;
		}
		PlayAnimation("Crash", false);
	}

	/// <summary>
	/// A villain got the hero.
	/// </summary>
	public void HitByVillian()
	{
		if (!IsPlaying())
		{
			return;
		}
		Die();
	}

	/// <summary>
	/// A villain's trigger touched collision: when it is the hero, the villain gets it.
	/// </summary>
	public static void TouchedByVillian(Collider2D collision)
	{
		if ((collision.CompareTag("HERO") || collision.CompareTag("HERO_FLY")) && PlayManager.instanceEnabled && PlayManager.instance.hero != null)
		{
			PlayManager.instance.hero.HitByVillian();
		}
	}

	public void Die()
	{
		if (isDie || isClear)
		{
			return;
		}
		isDie = true;
		velocityY = 0f;
		PlayAnimation("Die", false);
		PlayManager.instance.SetGameStatus(PlayManager.STATE.GAME_OVER);
	}

	public void StageClear()
	{
		if (isDie || isClear)
		{
			return;
		}
		isClear = true;
		velocityX = 0f;
		velocityY = 0f;
		PlayAnimation("Clear", true);
		PlayManager.instance.SetGameStatus(PlayManager.STATE.STAGE_CLEAR);
	}

	/// <summary>
	/// Continue after a game over: the hero stands again where it last stood and play goes on.
	/// </summary>
	public void Revive()
	{
		isDie = false;
		isClear = false;
		isPlaying = true;
		velocityX = 0f;
		velocityY = 0f;
		isOnGround = true;
		groundTimer = groundTime;
		transform.position = new Vector3(lastGroundX, lastGroundY, transform.position.z);
		ClearCurrentObject();
		PlayAnimation("Idle", true);

		PlayManager.instance.SetGameStatus(PlayManager.STATE.PLAY);
		PlayManager.instance.ResumeIndicator();
		// the game over hid the joystick
		PlayManager.instance.joyStick.SetActive(GameManager.instance.options.tiltMode == GameOptions.TILT_MODE.JOYSTICK);
	}

	/// <summary>
	/// Forgets the flag, fish, turtle and foothold it was on (after the map is loaded again).
	/// </summary>
	public void ClearCurrentObject()
	{
		curEventFlag = null;
		curGoldFish = null;
		mountedTurtle = null;
		curFootHold = null;
		missedMarks.Clear();
		touchingFish.Clear();
	}
}
