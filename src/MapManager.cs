/*
 * Fills the stage map once per load. MapLoad uses header and body data already held in Global when
 * both exist; otherwise it resolves a file name from the current stage or PlayManager. Either path
 * clears the parent transforms, then MapLoader fills them with footholds, villian data, event
 * flags and the under-ocean object. isLoaded makes repeat MapLoad calls do nothing until Init
 * resets it. Only the in-memory data path places the buoys afterwards.
 */
using UnityEngine;
using LitJson;

public class MapManager : MonoBehaviour {
	public MapLoader mapLoader;
	public Transform footHoldsParent;
	public Transform villiansParent;
	public Transform eventFlagParent;
	public Transform oceanObjectParent;
	public Buoy buoyStart, buoyHalf;

	[SerializeField]
	private string stageName;

	/// <summary>
	/// Set even when loading returned early, so a failed load is not retried until Init runs.
	/// </summary>
	bool isLoaded;

	private void Start(){
		MapLoad();
	}

	public void Init(){
		isLoaded = false;
	}

	public void MapLoad(bool isRelayGame = false) {
		if (isLoaded) {
			return;
		}

		string mapFilename = null;
		// curStageFileName is the fallback; a current stage object overrides both the file name
		// and the stage name.
		mapFilename = Global.instance.curStageFileName;
		stageName = mapFilename;
		if (Global.instance.curStage != null) {
			mapFilename = Global.instance.curStage.fileName;
			stageName = Global.instance.curStage.stage_name;
		}

		if (Global.instance.loadedHeaderData != null && Global.instance.loadedBodyData != null) {
			LoadMapData(Global.instance.loadedHeaderData, Global.instance.loadedBodyData, isRelayGame);
		} else {
			if (mapFilename == null || mapFilename == string.Empty) {
				// With no stage name and no MapEditManager in the scene, "stage_1" is used. With
				// the editor present, the name stays empty and LoadMapFromFile returns without
				// loading.
				if (PlayManager.instance.curStageName == null || PlayManager.instance.curStageName == string.Empty) {
					MapEditManager mapEditManager = FindObjectOfType<MapEditManager>();
					if (mapEditManager != null) {
						mapFilename = null;
					} else {
						PlayManager.instance.curStageName = "stage_1";
					}
				}
				mapFilename = PlayManager.instance.curStageName;
			}
			
			LoadMapFromFile(mapFilename);
		}

		isLoaded = true;
	}

	public void LoadMapData(StageHeaderData header, StageBodyData body, bool isRelayGame = false) {
		if (mapLoader == null) {
			// When no loader is assigned, it is taken from the child named "MapLoader".
			mapLoader = transform.Find("MapLoader").GetComponent<MapLoader>();
		}
		if (mapLoader == null) {
			return;
		}

		ClearMap(isRelayGame);

		// The foothold loader's result decides whether SetBuoy uses the sliding-stage x position.
		isSlidingStage = mapLoader.LoadFootHoldData(body.footholdData, footHoldsParent, isRelayGame);
		mapLoader.LoadVillianData(body.villianData, villiansParent);
		mapLoader.LoadEventFlagData(body.eventflagData, eventFlagParent);
		mapLoader.CreateUnderOceanObject(oceanObjectParent);

		if (IndicatorInfo.instance.stageNameText != null) {
			IndicatorInfo.instance.stageNameText.text = GameManager.instance.MakeStageName(Global.instance.curStage.stage_key);
		}

		SetBuoy();
	}
	public void ClearMap(bool isRelayGame = false) {
		// A relay game clears footholds through ClearFoothold rather than ClearData; the other
		// parents are always cleared.
		if (isRelayGame) {
			mapLoader.ClearFoothold(footHoldsParent);
		} else {
			mapLoader.ClearData(footHoldsParent);
		}
		mapLoader.ClearData(villiansParent);
		mapLoader.ClearData(eventFlagParent);
		mapLoader.ClearData(oceanObjectParent);

		PlayManager.instance.ResetBonusMarkCount();
	}
	public void LoadMapFromFile(string filename) {
		if (filename == null || filename == string.Empty) {
			return;
		}

		// Looks under "MapData/stage" first, then "MapData".
		string mapText = Global.instance.LoadFileFromJson("MapData/stage", filename);
		if (mapText == null) {
			mapText = Global.instance.LoadFileFromJson("MapData", filename);
		}
		if (mapText == null) {
			EFDebug.LogError("File load error : " + filename);
			return;
		}

		JsonData jsonData = JsonIO.getTextToJsonData(mapText);
		if (jsonData == null) {
			return;
		}

		if (mapLoader == null) {
			mapLoader = transform.Find("MapLoader").GetComponent<MapLoader>();
		}
		if (mapLoader == null) {
			return;
		}

		// The file path always clears as a non-relay game.
		ClearMap();

		if (jsonData.Keys.Contains("header")) {
			LoadMapHeader(jsonData["header"]);
		}
		if (jsonData.Keys.Contains("data")) {
			JsonData dataJson = jsonData["data"];
			if (dataJson.Keys.Contains("foothold")) {
				mapLoader.LoadFootHoldData(dataJson["foothold"], footHoldsParent, false);
			}
			if (dataJson.Keys.Contains("villian")) {
				mapLoader.LoadVillianData(dataJson["villian"], villiansParent);
			}
			if (dataJson.Keys.Contains("eventflag")) {
				mapLoader.LoadEventFlagData(dataJson["eventflag"], eventFlagParent);
			}
		}
		mapLoader.CreateUnderOceanObject(oceanObjectParent);
	}
	public void LoadMapHeader(JsonData jsonData) {
		if (jsonData.Keys.Contains("version")) {
		}
	}

	private bool isSlidingStage;
	/// <summary>
	/// buoyStart gets the map length times 4, truncated to int, and buoyHalf sits half the length
	/// above it. For a length of 10, buoyStart gets 40 and the center is at start y + 5, with x 4.3
	/// for a sliding stage and 3.0 otherwise.
	/// </summary>
	public void SetBuoy() {
		buoyStart.SetData((int)(mapLoader.mapLength * 4));

		float centerX;
		float centerY = buoyStart.transform.position.y + mapLoader.mapLength / 2;
		if (isSlidingStage) {
			centerX = 4.3f;
		} else {
			centerX = 3.0f;
		}
		Vector3 center = new Vector3(centerX, centerY, 0);
		buoyHalf.SetData(center);
	}
}
