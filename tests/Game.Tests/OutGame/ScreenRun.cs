using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BattleDefineStart;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;

/// <summary>
/// A menu screen opened through the start as the game opens it after the title screen, its run's log kept: the exceptions
/// it logged are read back (but the post's end at KendamaCrypt's placeholder key).
/// </summary>
static class ScreenRun
{
	static TextWriter s_Console;
	static StringWriter s_Log;

	/// <summary>
	/// The start on a fresh copy of the data folder: the title screen's Awake sets up the sprite pool, then the empty scene
	/// takes over (the title's server login is not stood in).
	/// </summary>
	public static string Start()
	{
		string data = ServerAnswer.CopyOfStartData();
		Launcher.Setup(data, "SQ_GameStart");
		Engine.RunFrame();
		SA.m_SQManager.LoadAsync(SQManager.SQ.EMPTY);
		RunUntil(() => Launcher.ActiveScene == "Empty");
		Engine.RunFrame();
		ServerAnswer.Setup();
		Engine.DataPath = data;
		return data;
	}

	/// <summary>
	/// The player as SQ_DataLoad has read them: every tutorial finished, Kiyo (c00001, UR) their favourite (level 10, trust 3), Kiyo, Jin (c00011, SR)
	/// and Rei (c00021, UR), three heroines of their own (an origin is the id's first five characters), with the masters their
	/// data reads (their voices, revise souls and items as given, a special skill's gauge of 100, and game constants and accessories
	/// beside PARAM_TECH_UNIT and Cut, the charas' own skill (motion a00001, one use, back in 10 s), rows as JSON; two chara types; their pictures' positions; <paramref name="stats"/> the stat
	/// columns of each and <paramref name="user"/> more of the player's, as JSON members), and the bundles their screens load
	/// (mini chara, icon, bust-up, pose, E-mote motion, profile pictures; the background bg001). A <paramref name="newPlayer"/> has not
	/// yet finished the character info tutorial (4001) nor begun my page's (9001) and is given Navi's (c00570, g570) and my page tutorial's
	/// chara's (c01000, g1000) masters and bundles too. A <paramref name="twin"/> is given Kiyo's twin's (c00002, g004, of Kiyo's origin)
	/// masters and bundles too. <paramref name="kiyosMiniChara"/> is the file of Kiyo's mini chara (her costume's, in her bundle).
	/// </summary>
	public static void Player(string data, string voices = "[]", string souls = "[]", string consts = "", string accessories = "", string items = "[]",
		string stats = "", string user = "", bool newPlayer = false, bool twin = false, string kiyosMiniChara = "c00001")
	{
		Chara[] charas = newPlayer ? [.. s_Charas, new("c00570", "g570", "Navi", 40, 1, "t1", 1), new("c01000", "g1000", "Mia", 30, 2, "t1", 1)] : s_Charas;
		if (twin)
			charas = [.. charas, new("c00002", "g004", "Kiyo", 40, 1, "t1", 15)];
		MemberProxy.GetUserData();
		ServerAnswer.Send(MemberProxy.m_GetUserData, $$$$"""
			{"user":{"user_id":1,"user_name":"Me","rank":10,{{{{user}}}}"favorite_chara":[{"chara_id":"c00001","chara_group_id":"g001","costume_id":"c00001","level":10,"trust_level":3}],
			"tutorial_progress":{"1001":99,"2001":99,"3001":99,"4001":{{{{(newPlayer ? 0 : 99)}}}},"5001":99,"6001":99,"7001":99,"8001":99,"9001":{{{{(newPlayer ? 0 : 99)}}}},"10001":99,"11001":99}}}
			""");
		ServerAnswer.Master("chara_mast_VOs", Rows(charas, c => $$"""
			{"chara_id":"{{c.id}}","chara_group_id":"{{c.group}}","chara_name":"{{c.name}}","chara_rubi_name":"{{c.name}}","chara_desc":"","rarity":{{c.rarity}},"element_type":{{c.element}},"chara_type":"{{c.type}}",
			 "accessory_default_id":"a00001","costume_id":"{{c.id}}","minichara_filename_normal":"{{(c.id == "c00001" ? kiyosMiniChara : c.id)}}",{{stats}}
			 "hp_growth_id":"g","attack_growth_id":"g","defense_growth_id":"g","tech_growth_id":"g","speed_growth_id":"g","luck_growth_id":"g"}
			"""), chara_mast_Proxy.mfLoadAsync, chara_mast_Proxy.mfIsLoadFinish);
		ServerAnswer.Master("growth_mast_VOs", "[{\"growth_id\":\"g\",\"level\":1,\"rate\":0},{\"growth_id\":\"g\",\"level\":50,\"rate\":100}]",
			growth_mast_Proxy.mfLoadAsync, growth_mast_Proxy.mfIsLoadFinish);
		ServerAnswer.Master("accessory_mast_VOs", """
			[{"accessory_id":"a00001","accessory_name":"Cut","accessory_desc":"","battle_icon_id":"a00001","motion_id":"a00001","cooltime_default":10,"count_default":1,"power_growth_id":"g","critical_growth_id":"g","buff_time_growth_id":"g","revision_growth_id":"g",
			  "hp_growth_id":"g","attack_growth_id":"g","defense_growth_id":"g","tech_growth_id":"g","speed_growth_id":"g","luck_growth_id":"g","buff_param_growth_id":"g",
			  "buff_param2_growth_id":"g","buff_param3_growth_id":"g","chara_type_buff_param_growth_id":"g","chara_type_buff_param2_growth_id":"g","chara_type_buff_param3_growth_id":"g"}
			""" + (accessories.Length == 0 ? "" : "," + accessories) + "]", accessory_mast_Proxy.mfLoadAsync, accessory_mast_Proxy.mfIsLoadFinish);
		ServerAnswer.Master("chara_special_skill_level_mast_VOs", Rows(charas, c => $$"""{"chara_id":"{{c.id}}","power_growth_id":"g","revision_growth_id":"g","buff_time_growth_id":"g","max_charge":100}"""),
			chara_special_skill_level_mast_Proxy.mfLoadAsync, chara_special_skill_level_mast_Proxy.mfIsLoadFinish);
		ServerAnswer.Master("chara_leader_skill_level_mast_VOs", Rows(charas, c => $$"""{"chara_id":"{{c.id}}","buff_id":"b001"}"""),
			chara_leader_skill_level_mast_Proxy.mfLoadAsync, chara_leader_skill_level_mast_Proxy.mfIsLoadFinish);
		ServerAnswer.Master("battle_buff_mast_VOs", "[{\"id\":\"b001\"}]", battle_buff_mast_Proxy.mfLoadAsync, battle_buff_mast_Proxy.mfIsLoadFinish);
		ServerAnswer.Master("game_const_mast_VOs", "[{\"id\":\"PARAM_TECH_UNIT\",\"param\":\"100\"}" + (consts.Length == 0 ? "" : "," + consts) + "]", game_const_mast_Proxy.mfLoadAsync, game_const_mast_Proxy.mfIsLoadFinish);
		ServerAnswer.Master("accessory_resonance_mast_VOs", "[]", accessory_resonance_mast_Proxy.mfLoadAsync, accessory_resonance_mast_Proxy.mfIsLoadFinish);
		ServerAnswer.EmptyCharaMasters(Rows(charas, c => $$"""
			{"chara_id":"{{c.id}}","emote_position":[0,0],"emote_scale":1,"face_position_pacentage":[0.5,0.5],"adv_emote_position":[0,0],"adv_emote_scale":1,
			 "battle_cutin_position":[0,0],"stare_position":[0,0],"favorite_position":[0,0]}
			"""));
		ServerAnswer.Master("chara_voice_mast_VOs", voices, chara_voice_mast_Proxy.mfLoadAsync, chara_voice_mast_Proxy.mfIsLoadFinish);
		ServerAnswer.Master("chara_anime_mast_VOs", "[{\"chara_id\":\"c00001\",\"face\":1}]", chara_anime_mast_Proxy.mfLoadAsync, chara_anime_mast_Proxy.mfIsLoadFinish);
		ServerAnswer.Master("item_mast_VOs", items, item_mast_Proxy.mfLoadAsync, item_mast_Proxy.mfIsLoadFinish);
		ServerAnswer.Master("chara_soul_mast_VOs", souls, chara_soul_mast_Proxy.mfLoadAsync, chara_soul_mast_Proxy.mfIsLoadFinish);
		ServerAnswer.Master("chara_sort_mast_VOs", """[{"chara_sort_id":"CH01","chara_type":"t1","description":"Normal"},{"chara_sort_id":"CH03","chara_type":"t3","description":"Speed"}]""", chara_sort_mast_Proxy.mfLoadAsync, chara_sort_mast_Proxy.mfIsLoadFinish);
		ServerAnswer.Bundle(data, "bg/bg001", ("Assets/ExternalResources/bg/bg001/Adventure/bg001.png", string.Empty));
		foreach (string chara in charas.Select(c => c.id))
		{
			string assets = "Assets/ExternalResources/character/" + chara + "/";
			ServerAnswer.Bundle(data, "character/" + chara, new (string, string)[]
			{
				(assets + "MiniChar/" + chara + "l.prefab", "{\"components\":[\"SkeletonAnimation\"],\"assets\":{\"skeletonDataAsset\":\"" + chara + "_SkeletonData.asset\"}}"),
				(assets + "MiniChar/" + chara + "_SkeletonData.asset", "{\"skeletonJSON\":\"" + chara + ".json\"}"),
				(assets + "MiniChar/" + chara + ".json", "{\"bones\":[{\"name\":\"root\"}],\"skins\":{\"default\":{}},\"animations\":{\"stand\":{}}}"),
				(assets + "motion_image/" + chara + "psb.bytes", "{\"main\": {\"idle\": 1}, \"diff\": {}}"),
				(assets + "icon/" + chara + ".png", string.Empty),
				(assets + "Bustup/" + chara + ".png", string.Empty),
				(assets + "pose_image/" + chara + ".png", string.Empty),
				(assets + "profile_image/c_profile_" + chara + ".png", string.Empty),
				(assets + "profile_image/c_banner_text_" + chara + ".png", string.Empty),
			});
		}
	}

	record Chara(string id, string group, string name, int rarity, int element, string type, int level);

	static readonly Chara[] s_Charas = { new("c00001", "g001", "Kiyo", 40, 1, "t1", 10), new("c00011", "g002", "Jin", 30, 2, "t3", 30), new("c00021", "g003", "Rei", 40, 3, "t1", 20) };

	/// <summary>One JSON row a chara, as a list.</summary>
	static string Rows(Chara[] charas, Func<Chara, string> row) => "[" + string.Join(",", charas.Select(row)) + "]";

	/// <summary>The chara list's answer (CharaList) for <see cref="Player"/>'s three charas: levels 10, 30 and 20, background bg001.</summary>
	public static readonly string Charas = "{\"chara\":" + Rows(s_Charas, c => $$"""
		{"chara_id":"{{c.id}}","chara_group_id":"{{c.group}}","costume_id":"{{c.id}}","background_id":"bg001","level":{{c.level}},"max_level":50,"exp_table":[0,100]}
		""") + "}";

	/// <summary>
	/// Covers the view as the screen before does (the change-view loading, which the screen closes once it is shown) and
	/// loads the screen; its log is kept from here until <see cref="Errors"/>.
	/// </summary>
	public static void Open(SQManager.SQ sq)
	{
		SA.m_ChangeViewLoadingCtrl.OpenRq();
		RunUntil(SA.m_ChangeViewLoadingCtrl.IsOpen);
		KeepLog();
		SA.m_SQManager.LoadAsync(sq);
	}

	/// <summary>
	/// Opens the title (SQ_GameStart) as <see cref="Open"/> does and runs its login until it waits for a tap: its static data,
	/// the Sakasho stand-in's player (made if the device has none), the game's new uuid (user 7) and the player's data
	/// <paramref name="user"/> (GetUserData's answer).
	/// </summary>
	public static SQ_GameStartCtrl Title(string user)
	{
		Open(SQManager.SQ.GAME_START);
		SQ_GameStartCtrl title = null;
		RunUntil(() => (title = UnityEngine.Object.FindObjectOfType<SQ_GameStartCtrl>())?.m_Mode == SQ_GameStartCtrl.MODE.CLICK_LOOP,
			(CommonProxy.m_GetStaticData, """{"signature":[],"title_events":[]}"""), (AuthProxy.m_CreateUUID, """{"user_id":7,"uuid":"u0","session":"s0"}"""),
			(MemberProxy.m_GetUserData, user));
		return title;
	}

	/// <summary>A new player on the platform, as SQ_Intro creates it: its answer.</summary>
	public static Dictionary<string, object> SakashoPlayer()
	{
		SakashoUserToken.ClearDeviceLoginData();
		Dictionary<string, object> player = null;
		SakashoAPIProxy.CreatePlayer_Call(answer => player = answer, null);
		RunUntil(() => player != null);
		return player;
	}

	/// <summary>The log is kept from here until <see cref="Errors"/> (as <see cref="Open"/> keeps it).</summary>
	public static void KeepLog()
	{
		s_Console = Console.Out;
		s_Log = new StringWriter();
		Console.SetOut(s_Log);
	}

	/// <summary>
	/// Taps the active object of that name a frame after the screen reached its input loop (its click lock opens the next
	/// frame, so a tap in the same frame is dropped).
	/// </summary>
	public static bool Tap(string name)
	{
		Engine.RunFrame();
		return Launcher.Tap(name);
	}

	/// <summary>Taps the object of that name below <paramref name="owner"/> a frame later, as <see cref="Tap"/> does.</summary>
	public static bool Tap(Component owner, string name)
	{
		Engine.RunFrame();
		return StandInInput.Tap(owner.GetComponentsInChildren<Transform>().First(t => t.name == name).gameObject);
	}

	/// <summary>
	/// Waits for the common dialog asked for to be open (not one still closing), taps its right (yes) or left (no)
	/// button (not the law notice's; of one button, that one) a frame later, as <see cref="Tap"/> does, and waits for it to
	/// close: whether it did.
	/// </summary>
	public static bool DialogButton(bool yes = true)
	{
		RunUntil(() => SA.m_CommonDialogCtrl.IsOpen() && !SA.m_CommonDialogCtrl.IsOpenRq());
		Engine.RunFrame();
		ButtonCtrl[] shown = Array.FindAll(SA.m_CommonDialogCtrl.GetComponentsInChildren<ButtonCtrl>(), button => button.name == "button");
		if (!SA.m_CommonDialogCtrl.IsOpen() || !StandInInput.Tap((yes ? shown[shown.Length - 1] : shown[0]).gameObject))
			return false;
		RunUntil(SA.m_CommonDialogCtrl.IsClose);
		return SA.m_CommonDialogCtrl.IsClose();
	}

	/// <summary>
	/// Runs until a player's page (SQ_UserInfo) has opened and shown its award, answering as <see cref="RunUntil"/> does,
	/// and a frame more, in which its open loop sees that (its input loop then opens the click lock, as <see cref="Tap"/>
	/// waits for).
	/// </summary>
	public static void UserInfoOpen(params (BaseProxy proxy, string data)[] answers)
	{
		RunUntil(() => UnityEngine.Object.FindObjectOfType<UserInfoPageDialog>() is { IsAnimation: false, IsFinishAwardIconLoad: true }, answers);
		Engine.RunFrame();
	}

	/// <summary>The ids of the chara list's rows shown, in its order (not a blank row, nor the one that tells of the charas filtered out).</summary>
	public static string[] ListRows() => Shown().OrderBy(row => row.ThisIndex).Select(row => row.CharaVO.chara_id).ToArray();

	/// <summary>Taps the chara list's row shown for <paramref name="id"/>.</summary>
	public static bool TapListRow(string id) => Tap(Shown().Single(row => row.CharaVO.chara_id == id), "m_SelectButton");

	static IEnumerable<cCharaIconCtrl> Shown() => UnityEngine.Object.FindObjectsOfType(typeof(cCharaIconCtrl)).Cast<cCharaIconCtrl>()
		.Where(row => row.gameObject.activeInHierarchy && row.CharaVO != null && !row.IsShowingNoDisp());

	/// <summary>Runs frames until <paramref name="done"/>, answering each call of the proxies given as the server would.</summary>
	public static void RunUntil(Func<bool> done, params (BaseProxy proxy, string data)[] answers)
	{
		RunUntil(done, () =>
		{
			foreach (var answer in answers)
				if (answer.proxy.m_call)
					ServerAnswer.Send(answer.proxy, answer.data);
		});
	}

	/// <summary>
	/// The same for calls whose proxy is made per call: each call posted under an API name of <paramref name="answers"/> is
	/// answered once.
	/// </summary>
	public static void RunUntil(Func<bool> done, (string api, string data)[] answers)
	{
		HashSet<GameObject> answered = new HashSet<GameObject>();
		RunUntil(done, () =>
		{
			foreach (var answer in answers)
			{
				GameObject call = GameObject.Find(answer.api + "APIProxy");
				if (call != null && answered.Add(call))
					ServerAnswer.Send(call.GetComponent<APIProxy>(), answer.data);
			}
		});
	}

	static void RunUntil(Func<bool> done, Action answer)
	{
		for (int i = 0; i < 1200 && !done(); i++)
		{
			Engine.RunFrame();
			answer();
		}
	}

	/// <summary>
	/// Each exception the run logged since <see cref="Open"/>, once, and each part the start could not give; the log goes back
	/// to the console.
	/// </summary>
	public static string Errors()
	{
		Console.SetOut(s_Console);
		string[] lines = s_Log.ToString().Split('\n');
		return string.Join("\n", lines.Select((line, i) => (line, i)).Where(l => l.line.StartsWith("Exception:") || l.line.Contains(": no object at ") || l.line.Contains(": no field at "))
			.Select(l => string.Join(" ", lines.Skip(l.i).Take(4).Select(t => t.Trim()))).Where(e => !e.Contains("KendamaCrypt.DecryptKey")).Distinct());
	}

	/// <summary>
	/// The run's scene ends while its data folder is in use (what the scene saves as it goes, such as the accessory lists' sort in
	/// PlayerPrefs, stays in it), then the start's resident objects go, so that the next test's start is the only one.
	/// </summary>
	public static void Finish(string data)
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene("Empty", UnityEngine.SceneManagement.LoadSceneMode.Single);
		Engine.RunFrame();
		UnityEngine.Object.Destroy(SA.m_SQManager.transform.parent.gameObject);
		Engine.RunFrame();
		Directory.Delete(data, true);
	}
}
