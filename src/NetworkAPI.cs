/*
 * Wraps server calls made through MadRalvarenRest. Each request method stores a response delegate
 * in a slot indexed by its REQUEST_TYPE, marks the type pending in _networkQueue so a second call
 * of that type is refused, then posts a JSON body under the type's integer id. OnNetworkResponse,
 * registered in Awake, uses the id to clear the pending mark and call the stored delegate once.
 * Mail rewards take three chained steps: GetMailList caches the first mail's item, ConfirmMail
 * deletes it, and ApplyMailItem grants and saves it.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetworkAPI : MonoBehaviour {
	public static NetworkAPI _instnace;
	/// <summary>
	/// AddComponent runs Awake, which assigns _instnace, so the first access returns the new
	/// component.
	/// </summary>
	public static NetworkAPI instance {
		get {
			if (_instnace == null) {
				GameObject go = new GameObject("NetworkAPI");
				go.AddComponent<NetworkAPI>();
			}
			return _instnace;
		}
	}

	private const string _apiRequestURL = "https://pf.synorio.com";
	private const string _serviceName = "airpenguin";
	private const string _testUserID = "eldetra_test_user";

	/// <summary>
	/// The 16 GUID bytes encode to a 24-character Base64 string.
	/// </summary>
	public static string MakeUUID() {
		byte[] guidBytes = System.Guid.NewGuid().ToByteArray();
		return System.Convert.ToBase64String(guidBytes);
	}

	/// <summary>
	/// When not logged in, a "g"-prefixed id is generated once and kept in PlayerPrefs under
	/// "user_id", so later runs reuse it.
	/// </summary>
	public string userID {
		get {
			if (GPGSManager.instance.bLogin == false) {
				string user_id = PlayerPrefs.GetString("user_id", string.Empty);
				if (string.IsNullOrEmpty(user_id)) {
					user_id = "g" + MakeUUID();
					PlayerPrefs.SetString("user_id", user_id);
				}
				return user_id;
			} else {
				return GPGSManager.instance.gpgsID;
			}
		}
	}

	/// <summary>
	/// Holds the integer values of REQUEST_TYPE for requests still awaiting a reply.
	/// </summary>
	public List<int> _networkQueue = new List<int>();

	/// <summary>
	/// One slot per REQUEST_TYPE; a response id selects the slot.
	/// </summary>
	public OnNetworkResponseDelegate[] _networkResponseDelegates = new OnNetworkResponseDelegate[(int)REQUEST_TYPE.REQUEST_TYPE_MAX];
	public delegate void OnNetworkResponseDelegate(bool isSuccess, string result);

	public enum REQUEST_TYPE {
		SAVE_DATA,
		LOAD_DATA,
		Get_COUPON_REWARD,
		CHECK_RECEIPT,
		GET_GOOGLE_PAYLOAD,
		GET_SERVER_TIME,
		GET_MAIL_LIST,
		CONFIRM_MAIL,
		REQUEST_TYPE_MAX,
	}

	void Awake () {
		_instnace = this;
		MadRalvarenRest.Instance.OnRalvarenResponse += new MadRalvarenRest.MadRalvarenRestDelegate(OnNetworkResponse);

		// The arrival time is stored with the server value, so serverTime can add the time elapsed
		// since then.
		GetServerTime((isSuccess, resJson) => {
			Dictionary<string, object> dic = MiniJson.Deserialize(resJson) as Dictionary<string, object>;
			if (dic != null) {
				if (dic.ContainsKey("currentTime") && dic["currentTime"] != null) {
					_serverTime = System.Convert.ToInt64(dic["currentTime"]);
					_serverTime_startTime = Time.realtimeSinceStartup;
				}
			}
		});
	}

	private long _serverTime;
	private float _serverTime_startTime;
	/// <summary>
	/// Returns 0 until a reply arrives. After that, elapsed seconds are rounded up: with a stored
	/// value of 1,000,000 and 2.3 s elapsed, it returns 1,003,000.
	/// </summary>
	public long serverTime {
		get {
			if (_serverTime == 0) 
				return 0;
			
			return _serverTime + 1000 * Mathf.CeilToInt(Time.realtimeSinceStartup - _serverTime_startTime);
		}
	}

	/// <summary>
	/// isSuccess only means the reply parsed as JSON, not that the server accepted the request. The
	/// slot is cleared after the call, so each delegate runs at most once.
	/// </summary>
	public void OnNetworkResponse(int id, string resJson) {
		_networkQueue.RemoveAll(x => x == id);

		bool isSuccess = false;
		object resObj = MiniJson.Deserialize(resJson);
		if (resObj != null) {
			isSuccess = true;
		} else {
			Debug.LogError("Error Occured! : Invalid Json");
			isSuccess = false;
		}

		if (_networkResponseDelegates[id] != null) {
			_networkResponseDelegates[id](isSuccess, resJson);
			_networkResponseDelegates[id] = null;
		}
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	////////////////////////////////////
	public enum MAIL_REWARD_TYPE {
		FISH,
		ICE,
		CHARACTER,
		PACKAGE,
	}

	/// <summary>
	/// Unlike the other request methods, this one stores its delegate only after the duplicate
	/// check passes.
	/// </summary>
	public void GetMailList() {
		REQUEST_TYPE req = REQUEST_TYPE.GET_MAIL_LIST;
		if (_networkQueue.Exists(x => x == (int)req)) {
			Debug.LogError("Already working : " + req);
			return;
		}
		_networkResponseDelegates[(int)req] = OnGetMailList;
		_networkQueue.Add((int)req);

		LitJson.JsonWriter jsonWorker = new LitJson.JsonWriter();
		jsonWorker.WriteObjectStart();
		jsonWorker.WritePropertyName("userId");
		// An empty user id falls back to the fixed test id.
		jsonWorker.Write(string.IsNullOrEmpty(userID) ? _testUserID : userID);
		jsonWorker.WritePropertyName("listCount");
		// Requests a single mail, so each call handles at most one reward.
		jsonWorker.Write(1);
		jsonWorker.WriteObjectEnd();

		string body = jsonWorker.TextWriter.ToString();
		MadRalvarenRest.Instance.post((int)req, "getMailList", body);
	}
	/// <summary>
	/// Caches the first mail's item id as the reward type and its amount, then confirms that mail
	/// by its id.
	/// </summary>
	public void OnGetMailList(bool isSuccess, string resJson) {
		Debug.Log("OnConfirmMail : " + resJson);
		if (isSuccess) {
			Dictionary<string, object> dic = MiniJson.Deserialize(resJson) as Dictionary<string, object>;
			if (dic != null) {
				if (dic.ContainsKey("result") && dic["result"] != null) {
					List<object> list = dic["result"] as List<object>;
					if (list.Count > 0) {
						Dictionary<string, object> mailDic = list[0] as Dictionary<string, object>;

						Dictionary<string, object> itemDic = mailDic["item"] as Dictionary<string, object>;
						_cachedMailRewardType = System.Convert.ToInt32(itemDic["id"]);
						_cachedMailRewardAmount = System.Convert.ToInt32(itemDic["amount"]);

						ConfirmMail(mailDic["mailId"].ToString());
					}
				}
			}
		}
	}

	private int _cachedMailRewardType;
	private int _cachedMailRewardAmount;

	private void ConfirmMail(string mailId) {
		REQUEST_TYPE req = REQUEST_TYPE.CONFIRM_MAIL;
		if (_networkQueue.Exists(x => x == (int)req)) {
			Debug.LogError("Already working : " + req);
			return;
		}
		_networkResponseDelegates[(int)req] = OnConfirmMail;
		_networkQueue.Add((int)req);

		LitJson.JsonWriter jsonWorker = new LitJson.JsonWriter();
		jsonWorker.WriteObjectStart();
		jsonWorker.WritePropertyName("mailId");
		jsonWorker.Write(mailId);
		jsonWorker.WritePropertyName("isDel");
		// isDel true asks the server to delete the mail once it is confirmed.
		jsonWorker.Write(true);
		jsonWorker.WriteObjectEnd();

		string body = jsonWorker.TextWriter.ToString();
		MadRalvarenRest.Instance.post((int)req, "confirmMail", body);
	}
	public void OnConfirmMail(bool isSuccess, string resJson) {
		if (isSuccess) {
			Dictionary<string, object> dic = MiniJson.Deserialize(resJson) as Dictionary<string, object>;
			if (dic != null) {
				// The reward is granted only when the reply carries "success" set to true.
				if (dic.ContainsKey("success") && dic["success"] != null) {
					bool requestResult = ((bool)dic["success"]);
					if (requestResult == true) {
						ApplyMailItem();
					}
				}
			}
		}
	}

	/// <summary>
	/// For CHARACTER, the amount is used as the hero type and one character is granted. For
	/// PACKAGE, amount 1 or 2 picks the package. For ICE with 50, {0} becomes GOODS_TYPE_2's text
	/// and {1} becomes "50". User data is saved before the popup is shown.
	/// </summary>
	public void ApplyMailItem() {
		string msg = TextLocalization.GetLocalText("GIFT_DESCRIPTION");
		string typeStr = string.Empty;
		string amountStr = string.Empty; 
		switch ((MAIL_REWARD_TYPE)_cachedMailRewardType) {
		case MAIL_REWARD_TYPE.FISH:
			typeStr = TextLocalization.GetLocalText("GOODS_TYPE_1");
			amountStr = _cachedMailRewardAmount.ToString();
			DataManager.instance.userData.fish.AddAmount(_cachedMailRewardAmount);
			break;
		case MAIL_REWARD_TYPE.ICE:
			typeStr = TextLocalization.GetLocalText("GOODS_TYPE_2");
			amountStr = _cachedMailRewardAmount.ToString();
			DataManager.instance.userData.ice.AddAmount(_cachedMailRewardAmount);
			break;
		case MAIL_REWARD_TYPE.CHARACTER:
			typeStr = DataManager.instance.GetCharacterName(_cachedMailRewardAmount);
			amountStr = "1";
			DataManager.instance.userData.characterInven.AddCharacter((DataType.HeroType)_cachedMailRewardAmount);
			break;
		case MAIL_REWARD_TYPE.PACKAGE:
			if(_cachedMailRewardAmount == 1){
				typeStr = TextLocalization.GetLocalText("PACKAGE_1");
				DataManager.instance.userData.ApplyPackage( new StarterPackageInfo());
			} else if(_cachedMailRewardAmount == 2){
				typeStr = TextLocalization.GetLocalText("PACKAGE_2");
				DataManager.instance.userData.ApplyPackage( new AllInOnePackageInfo());
			}
			amountStr = "1";
			break;
		}
		DataManager.instance.userData.SaveUserData();
		msg = msg.Replace("{0}", typeStr).Replace("{1}", amountStr);

		GameManager.instance.LoadSystemPopup(msg, null);
	}
	//////////////////////////////////////////

	public void GetServerTime(OnNetworkResponseDelegate del) {
		// The delegate is stored before the duplicate check, so a refused call still replaces the
		// callback the pending reply will reach; SaveData, LoadData and GetCouponReward work the
		// same way.
		REQUEST_TYPE req = REQUEST_TYPE.GET_SERVER_TIME;
		_networkResponseDelegates[(int)req] = del;
		if (_networkQueue.Exists(x => x == (int)req)) {
			Debug.LogError("Already working : " + req);
			return;
		}
		_networkQueue.Add((int)req);

		MadRalvarenRest.Instance.post((int)req, "getCurrentTime", "{}");
	}

	//저장 버튼을 눌러서 저장 시킬 때
	public void SaveData(OnNetworkResponseDelegate del) {
		REQUEST_TYPE req = REQUEST_TYPE.SAVE_DATA;
		_networkResponseDelegates[(int)req] = del;
		if (_networkQueue.Exists(x => x == (int)req)) {
			Debug.LogError("Already working : " + req);
			return;
		}
		_networkQueue.Add((int)req);

		// The stored "save_data" bytes are sent as Base64 in the "data" field.
		byte[] encode = Util.ES2LoadRow("save_data");
		LitJson.JsonWriter jsonWorker = new LitJson.JsonWriter();
		jsonWorker.WriteObjectStart();
		jsonWorker.WritePropertyName("uid");
		jsonWorker.Write(string.IsNullOrEmpty(userID) ?  _testUserID : userID);
		jsonWorker.WritePropertyName("data");
		jsonWorker.Write(System.Convert.ToBase64String(encode));
		jsonWorker.WriteObjectEnd();

		string body = jsonWorker.TextWriter.ToString();
		MadRalvarenRest.Instance.post((int)req, "userDataBackup", body);
	}

	//자동 로딩과 처음 데이터 다운받을 때
	public void LoadData(OnNetworkResponseDelegate del) {
		REQUEST_TYPE req = REQUEST_TYPE.LOAD_DATA;
		_networkResponseDelegates[(int)req] = del;
		if (_networkQueue.Exists(x => x == (int)req)) {
			Debug.LogError("Already working : " + req);
			return;
		}
		_networkQueue.Add((int)req);

		LitJson.JsonWriter jsonWorker = new LitJson.JsonWriter();
		jsonWorker.WriteObjectStart();
		jsonWorker.WritePropertyName("uid");
		jsonWorker.Write(string.IsNullOrEmpty(userID) ? _testUserID : userID);
		jsonWorker.WriteObjectEnd();

		string body = jsonWorker.TextWriter.ToString();
		// Only the uid is sent; the delegate receives the raw reply text to interpret.
		MadRalvarenRest.Instance.post((int)req, "userDataRestore", body);
	}

	public void GetCouponReward(string couponNumber, OnNetworkResponseDelegate del) {
		REQUEST_TYPE req = REQUEST_TYPE.Get_COUPON_REWARD;
		_networkResponseDelegates[(int)req] = del;
		if (_networkQueue.Exists(x => x == (int)req)) {
			Debug.LogError("Already working : " + req);
			return;
		}
		_networkQueue.Add((int)req);

		LitJson.JsonWriter jsonWorker = new LitJson.JsonWriter();
		jsonWorker.WriteObjectStart();
		jsonWorker.WritePropertyName("userId");
		jsonWorker.Write(string.IsNullOrEmpty(userID) ? _testUserID : userID);
		jsonWorker.WritePropertyName("coupon");
		jsonWorker.Write(couponNumber);
		jsonWorker.WriteObjectEnd();

		string body = jsonWorker.TextWriter.ToString();
		MadRalvarenRest.Instance.post((int)req, "confirmCoupon", body);
	}
}
