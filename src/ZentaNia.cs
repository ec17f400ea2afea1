/*
 * Holds the game's static player state, settings and per-stage best scores, and sends score and
 * purchase logs to a server. Init must run first: it builds the default player table, then loads
 * the player, record and setting tables through GrSerializer under "org/" with encryption on,
 * filling gaps from defaults. Game flow calls StartStage, then Win or Lose. Both copy the current
 * stage and points into result keys, update the best record and save the player; Lose also resets
 * hearts and points. Network calls are queued on the GrWww object by SendMessage.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class ZentaNia : MonoBehaviour {

	public enum PLAY_STAT_TYPE{
		NONE,
		RESULT,
		PLAYING,
		MESSAGING
	}
	
	public enum RESULT_TYPE{
		NONE,
		WIN,
		LOSE,
	}
	
	private const string SETTING		= "setting";
	private const string ORIGIN_ID		= "ORIGIN_ID";
	private const string PLAYER_NAME	= "PLAYER_NAME";
	public const string CONTROL_SWITCH	= "CONTROL_SWITCH";
	public const string SOUND_SWITCH	= "SOUND_SWITCH";
	public const string CAMERA_ANGLE	= "CAMERA_ANGLE";
	public const string WEAPON_NOW		= "WEAPON_NOW";
	
	private const string HEART		= "heart";
	private const string COIN		= "coin";
	private const string STAR		= "star";
	private const string POINT_STAGE	= "p_stage";
	private const string POINT_ALL		= "p_all";
	public const string STAGE_CURRENT		= "s_cur";
	public const string STAGE_CURRENT_SUB	= "s_cur_sub";
	public const string STAGE_MAX_ID		= "s_id";
	public const string STAGE_MAX_SUB		= "s_sub";
	public const int STAGE_MAX	= 20;
	public const int SUB_MAX	= 4;
	public const int STAGE_ID_MAX = 200004;
	public const string RESULT		= "r";
	public const string RESULT_STAGE = "r_stage";
	public const string RESULT_STAGE_SUB = "r_stage_sub";
	public const string RESULT_POINT = "r_point";
	public const string RESULT_TIME = "r_time";
	private const string PLAYER_KEY		= "player";
	private const string RECORD_STAGE_POINT	= "record_stage_point";
	private const string PLAY_STAT		= "play_stat";

	private const string ORG_PATH		= "org/";
	
	private static int heart = 5;
	/// <summary>
	/// Reads and writes the player table directly, so it throws until Init has loaded it; a new
	/// name is saved only with the next SavePlayer.
	/// </summary>
	public static string PlayerName {
		get {
			return (string)player[PLAYER_NAME];
		}
		set {
			player[PLAYER_NAME] = value;
		}
	}
	
	public static string GetOriginId(){
		return originId;
	}
	
	private static Dictionary<string, int> settingData;
	
	private static string originId; // = guid
	
	private static int pointStage, pointAll;
	
	private static Hashtable defaultPlayer;
	
	private static Hashtable player;
	
	private static Hashtable recordStagePoint;
	
	private static string originMd5;
	
	private static string GenerateOriginId(){
		originId = System.Guid.NewGuid().ToString();
		return originId;
	}

	
	public static void ControlChange(int type){
		settingData[CONTROL_SWITCH] = type;
		SaveSetting();
	}
	
	/// <summary>
	/// Each settings getter adds its default on first read and saves at once: control 0, sound 1,
	/// camera 1, weapon KEN.
	/// </summary>
	public static int ControlSwitch(){
		if (!settingData.ContainsKey(CONTROL_SWITCH)){
			settingData.Add(CONTROL_SWITCH, 0);	
			SaveSetting();
		}
		return settingData[CONTROL_SWITCH];
	}
		
	public static void SoundChange(int type){
		settingData[SOUND_SWITCH] = type;
		SaveSetting();
	}
	
	public static int SoundSwitch(){
		if (!settingData.ContainsKey(SOUND_SWITCH)){
			settingData.Add(SOUND_SWITCH, 1);	
			SaveSetting();
		}
		return settingData[SOUND_SWITCH];
	}
	
	public static void CameraChange(int type){
		settingData[CAMERA_ANGLE] = type;
		SaveSetting();
	}
	
	public static int CameraAngle(){
		if (!settingData.ContainsKey(CAMERA_ANGLE)){
			settingData.Add(CAMERA_ANGLE, 1);	
			SaveSetting();
		}
		return settingData[CAMERA_ANGLE];
	}
	
	public static void SetWeapon(BelriDor.WEAPON_TYPE w){
		if (!settingData.ContainsKey(WEAPON_NOW)){
			settingData.Add(WEAPON_NOW, (int)w);	
		}else{
			settingData[WEAPON_NOW] = (int)w;
		}
		SaveSetting();	
	}
	
	public static BelriDor.WEAPON_TYPE GetWeapon(){
		if (!settingData.ContainsKey(WEAPON_NOW)){
			settingData.Add(WEAPON_NOW, (int)BelriDor.WEAPON_TYPE.KEN);
			SaveSetting();
		}
		return (BelriDor.WEAPON_TYPE)settingData[WEAPON_NOW];
	}
	
	public static Dictionary<BelriDor.WEAPON_TYPE, int> GetAllWeapon(){
		Dictionary<BelriDor.WEAPON_TYPE, int> temp = new Dictionary<BelriDor.WEAPON_TYPE, int>();
		temp.Add(BelriDor.WEAPON_TYPE.KEN, 1);	
		temp.Add(BelriDor.WEAPON_TYPE.AX, 1);	
		temp.Add(BelriDor.WEAPON_TYPE.HAMMER, 1);	
		temp.Add(BelriDor.WEAPON_TYPE.SPEAR, 1);	
		return temp;
	}
	
	private static bool initFlag = true;
	
	/// <summary>
	/// Loads the settings table once; the two getter calls then seed the sound and camera defaults
	/// if the saved table lacks them.
	/// </summary>
	private static void LoadSetting(){
		if (settingData == null){
			settingData = (Dictionary<string, int>)Load<Dictionary<string, int>>(SETTING);
			if (settingData == null){
				settingData = new Dictionary<string, int>();
			}
		}
		SoundSwitch();
		CameraAngle();
	}
	
	private static void SaveSetting(){
		Save(SETTING, settingData);
	}
	
	public static int Heart{
		get{
			return heart;
		}
		set{
			heart = value;
		}
	}
	
	public static int PointStage {
		get { return pointStage; }
		set { pointStage = value; }
	}

	public static int PointAll {
		get { return pointAll; }
		set { pointAll = value; }
	}
	
	/// <summary>
	/// Sets heart to 1 and clears stage points and coins in memory, while pointAll keeps growing
	/// across stages.
	/// </summary>
	public static void ResetPoint(int sub){
		heart = 1;
		InitHeartAndPoint();
	}
	
	public static int AddPoint(int p){
		pointStage += p;
		pointAll += p;
		return pointStage;
	}
	
	public static string GetCurrentStageId(){
		return (int)player[STAGE_CURRENT] + " . " + (int)player[STAGE_CURRENT_SUB];
	}
	
	public static string GetCurrentStageString(){
		return (int)player[STAGE_CURRENT] + "-" + (int)player[STAGE_CURRENT_SUB];
	}
	
	/// <summary>
	/// Packs stage and sub into one comparable number: stage 3 sub 2 gives 30002, and STAGE_ID_MAX
	/// 200004 is stage 20 sub 4, matching STAGE_MAX and SUB_MAX.
	/// </summary>
	private static int StageIdNumber(int stage, int sub){
		return (stage * 10000 + sub);
	}
	
	public static void StartStage(int stage, int sub){
		SetPlayStat(PLAY_STAT_TYPE.PLAYING);
		ResetPoint(1);
	}
	
	/// <summary>
	/// Opens the next stage only when the finished stage is the highest one open and not the final
	/// one; e.g. clearing 2-4 with max 2-4 opens 3-1. Win leaves hearts and points as they are,
	/// unlike Lose.
	/// </summary>
	public static void Win(){
		SetResult(RESULT_TYPE.WIN);
		SetResultBase();
		
		int nowStage = StageIdNumber((int)player[STAGE_CURRENT], (int)player[STAGE_CURRENT_SUB]);
		int maxStage = StageIdNumber((int)player[STAGE_MAX_ID], (int)player[STAGE_MAX_SUB]);
		if (nowStage < STAGE_ID_MAX && nowStage == maxStage){
			OpenNewStage();
		}
		
		SetResultPoint();
		player[HEART] = heart;
		SavePlayer();
	}
	
	/// <summary>
	/// Compares only the main stage number, so every sub of an opened stage counts as open.
	/// </summary>
	public static bool CheckOpenStage(int stage){
		return (int)player[STAGE_MAX_ID] >= stage;
	}
	
	private static void OpenNewStage(){
		// Sub advances up to SUB_MAX, then the main stage rolls over to sub 1.
		if ((int)player[STAGE_MAX_SUB] < SUB_MAX){
			player[STAGE_MAX_SUB] = Get<int>(STAGE_MAX_SUB) + 1;
		}else{
			player[STAGE_MAX_ID] = Get<int>(STAGE_MAX_ID) + 1;
			player[STAGE_MAX_SUB] = 1;
		}
	}
	
	public static RESULT_TYPE GetResult() {
		return (RESULT_TYPE)Get<int>(RESULT);
	}
	
	private static void SetResult(RESULT_TYPE r){
		Set(RESULT, (int)r);
	}
	
	public static PLAY_STAT_TYPE GetPlayStat(){
		return (PLAY_STAT_TYPE)Get<int>(PLAY_STAT);
	}
	
	private static void SetPlayStat(PLAY_STAT_TYPE p){
		Set(PLAY_STAT, (int)p);
	}
	
	private static void SetResultBase(){
		SetPlayStat(PLAY_STAT_TYPE.RESULT);
		
		player[RESULT_STAGE] = player[STAGE_CURRENT];
		player[RESULT_STAGE_SUB] = player[STAGE_CURRENT_SUB];
	}
	
	/// <summary>
	/// Must run before InitHeartAndPoint in the loss paths, so the result keeps the stage points
	/// before they are cleared.
	/// </summary>
	private static void SetResultPoint(){
		player[POINT_ALL]		= pointAll;
		player[POINT_STAGE]		= pointStage;
		player[RESULT_POINT]	= pointStage;
		SetRecordStagePoint(pointStage);
	}

	private static void InitHeartAndPoint(){
		heart = 1;
		player[HEART] = heart;
		pointStage = 0;
		player[POINT_STAGE] = 0;
		player[COIN] = 0;
	}
	
	/// <summary>
	/// Returns the stars left after using one, or -1 when none remain; like AddStar, it changes
	/// only memory until the next SavePlayer.
	/// </summary>
	public static int UseStar(){
		int count = (int)player[STAR];
		if (count > 0){
			--count;
			player[STAR] = count;
			return count;
		}
		return -1;
	}	
	
	public static int AddStar(){
		int count = (int)player[STAR];
		player[STAR] = ++count;
		return count;
	}	

	public static int PurchasedStar(int count){
		int current = (int)player[STAR];
		current += count;
		player[STAR] = current;
		SavePlayer();
		return current;
	}
	
	public static int GetStar(){
		return (int)player[STAR];
	}	
	
	public static int ResetCoin(){
		player[COIN] = 0;
		return 0;
	}
	
	public static int GetCoin(){
		return (int)player[COIN];
	}
	
	public static int AddCoin(){
		int coin = (int)player[COIN];
		player[COIN] = ++coin;
		return coin;
	}
	
	/// <summary>
	/// Same as Lose, except the given score first replaces the stage points, so it becomes the
	/// result and record value.
	/// </summary>
	public static void SetResultScore(int score){
		pointStage = score;
		SetResult(RESULT_TYPE.LOSE);
		
		SetResultBase();
		SetResultPoint();
		
		InitHeartAndPoint();
		
		SavePlayer();
	}
	
	public static void Lose() {
		SetResult(RESULT_TYPE.LOSE);
		SetResultBase();
		SetResultPoint();
		
		InitHeartAndPoint();
		
		SavePlayer();
	}
	
	public static bool CheckPlaying(){
		return ((int)PLAY_STAT_TYPE.PLAYING == (int)player[PLAY_STAT]);
	}
	

	
	/// <summary>
	/// Defaults fill keys missing from a loaded save and also define which keys Set accepts;
	/// PLAY_STAT starts at 1, which is RESULT.
	/// </summary>
	private static void SetDefaultPlayer(){
		if (defaultPlayer == null){
			defaultPlayer = new Hashtable(){
				{ ORIGIN_ID, string.Empty },
				{ PLAYER_NAME, string.Empty },
				
				
				{ SOUND_SWITCH, 1 }, // on
				
				{ HEART, 1 },
				{ POINT_STAGE, 0 },
				{ POINT_ALL, 0 },
				{ STAR, 3},
				{ COIN, 0},
				{ PLAY_STAT, 1},
				
				{ STAGE_CURRENT, 1},
				{ STAGE_CURRENT_SUB, 1},
				
				{ STAGE_MAX_ID, 1},
				{ STAGE_MAX_SUB, 1},
				
				
				{ RESULT, (int)RESULT_TYPE.NONE },
				{ RESULT_STAGE, 1 },
				{ RESULT_STAGE_SUB, 1 },
				{ RESULT_POINT, 0 },
				{ RESULT_TIME, 0 },
			};
		}
	}
	
	public static void Init() {
		// initFlag makes Init run once; later calls do nothing.
		if (initFlag){
			initFlag = false;
			SetDefaultPlayer();
			LoadPlayer();
			LoadRecord();
			LoadSetting();
		}
	}
	public static T Get<T>(string key){
		// Missing keys give default(T); a present value must unbox to exactly T, or the cast
		// throws.
		return (player.ContainsKey(key))? (T)player[key]:default(T);
	}
	
	public static bool Set(string key, object value){
		// Keys absent from the default table are refused with false rather than added.
		if (!defaultPlayer.ContainsKey(key)){
			return false;
		}
		player[key] = value;
		return true;
	}
	
	private static void SetPlayerKeys(){
		foreach (var inSetting in defaultPlayer.Keys){
			if (!player.ContainsKey(inSetting)){
				player[inSetting] = defaultPlayer[inSetting];
			}
		}
	}
	
	public static void LoadPlayer() {
		if (player == null){
			player = (Hashtable)Load<Hashtable>(PLAYER_KEY);
			if (player == null) {
				player = new Hashtable();				
			}
		}
		
		// Fills keys missing from an older or absent save with defaults before any cast below
		// reads them.
		SetPlayerKeys();
		
		// An empty ORIGIN_ID means no id was stored yet: a new GUID is made and saved at once, so
		// it stays the same across launches.
		if (((string)player[ORIGIN_ID]).Length < 1) {
			player[ORIGIN_ID] = GenerateOriginId();
			SavePlayer();
		}else{
			originId = (string)player[ORIGIN_ID];
		}
		// pointAll is the only running total restored from the save; stage points start fresh.
		pointAll = Get<int>(POINT_ALL);
	}
	
	public static void SavePlayer() {
		Save(PLAYER_KEY, player);
	}
	
	public static void LoadRecord(){
		if (recordStagePoint == null){
			recordStagePoint = (Hashtable)Load<Hashtable>(RECORD_STAGE_POINT);
			if (recordStagePoint == null){
				recordStagePoint = new Hashtable();
			}
		}
	}
	
	public static void SaveRecord(){
		Save(RECORD_STAGE_POINT, recordStagePoint);
	}
	
	public static int GetRecordScore(int stage){
		// Keys are boxed ints of the main stage number, matching how SetRecordStagePoint stores
		// them; unknown stages score 0.
		if (recordStagePoint.ContainsKey(stage)){
			return ((Ranking.Score)recordStagePoint[stage]).Point;
		}
		return 0;
	}
	public static string GetOriginIdForPublic(){
		// Requires originId, set by LoadPlayer; the first 16 characters of its MD5 string are
		// cached and sent as the public user id.
		if (originMd5 == null){
			originMd5 = GrSerializer.GetMD5String(originId).Substring(0, 16);
		}
		return originMd5;
	}
	
	private static Transform grWww;
	
	private static void CheckGrWww(){
		// The GrWww object is found by name once and its transform cached; if none exists,
		// requests are dropped.
		if (grWww == null){
			GameObject wwwObject = GameObject.Find("GrWww");
			if (wwwObject != null){
				grWww = wwwObject.transform;
			}
		}
	}
	
	
	public static void CallRequest(GrWwwRequest req){
		CheckGrWww();
		if (grWww != null){
			if (req != null){
				// SendMessage reaches GrWww's CallRequest, which queues the request for its Update
				// loop.
				grWww.SendMessage("CallRequest", req);
			}
		}
	}
	
	public static void SendPurchasedStar(string pid, int before, int after){
		// Parameters are an array of key and value pairs, which GrWww.Request packs with MsgPack.
		object param = new object[]{
			new object[]{ "ui", GetOriginIdForPublic() },
			new object[]{ "id", pid },
			new object[]{ "before", before },
			new object[]{ "after", after },
		};
		SendRequest("store/log/purchased.msgpack", param);
	}
	
	
	public static void SendPurchased(string pid){
		object param = new object[]{
			new object[]{ "ui", GetOriginIdForPublic() },
			new object[]{ "id", pid },
		};
		SendRequest("store/log/purchased.msgpack", param);
	}

	public static void SendRecord(int stage, Ranking.Score score){
		object param = new object[]{
			new object[]{ "ui", GetOriginIdForPublic() },
			new object[]{ "un", PlayerName },
			new object[]{ "st", stage },
			new object[]{ "sc", score.Point },
			new object[]{ "up", (int)score.Updated },
		};
		SendRequest("record/score/stageRecord.msgpack", param);
	}
	
	
	/// <summary>
	/// Builds a request with no callback, so replies are not passed on; the Authorization header
	/// carries GrSerializer.HexIV after CheckKeyIV prepares it.
	/// </summary>
	public static void SendRequest(string uri, object p){
		CheckGrWww();
		GrWwwRequest gwr = new GrWwwRequest(grWww, uri, p, null);
		Dictionary<string, string> headers = new Dictionary<string, string>();
		GrSerializer.CheckKeyIV();
		headers.Add("Authorization", GrSerializer.HexIV);
		gwr.SetHeaders(headers);
		CallRequest(gwr);
	}
	
	/*
	 * true = new score
	 */
	public static bool SetRecordStagePoint(int point) {
		Ranking.Score score;
		bool retVal = false;
		// Records are kept per main stage only, taken from STAGE_CURRENT. A score equal to the
		// stored best also counts as new: its time is refreshed and it is saved and sent again.
		int currentStage = (int)player[STAGE_CURRENT];
		if (recordStagePoint.ContainsKey(currentStage)) {
			score = (Ranking.Score)recordStagePoint[currentStage];
			if (score.Point <= point) {
				score.Point = point;
				score.Updated = GrUtil.NowTimestamp();
				recordStagePoint[currentStage] = score;
				SaveRecord();
				SendRecord(currentStage, score);
				retVal = true;
			}
		} else {
			score = new Ranking.Score(point, GrUtil.NowTimestamp());
			recordStagePoint.Add(currentStage, score);
			SaveRecord();
			SendRecord(currentStage, score);
			retVal = true;
		}
		return retVal;
	}
	

	private static void CheckPath(string subPath){
		string path = Application.persistentDataPath + subPath;
		if (!Directory.Exists(path)){
			Directory.CreateDirectory(path);
		}
	}
	
	/// <summary>
	/// All ZentaNia data lives under "org/" with encryption on; Load returns object, so callers
	/// cast and treat null as no save.
	/// </summary>
	private static void Save(string prefKey, object serializableObject){
		GrSerializer.Save(prefKey, ORG_PATH, serializableObject, true);
	}
	
	private static object Load<T>(string prefKey){
		return GrSerializer.Load<T>(prefKey, ORG_PATH, true);
	}
}
