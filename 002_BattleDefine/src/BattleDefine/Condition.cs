namespace BattleDefine
{
	public enum CONDITION
	{
		NON,						//	条件なし
		/// <summary>
		/// NON is 0, so a default value means the transition has no condition.
		/// </summary>
		AUTO,						//	自動 1/30毎 ＋ アニメ終了時
		AUTO_COOP_SAFE,				//	自動 共闘遷移中はスキップ
		ON_STICK_TAP=5,				//	スティックタップ
		STICK=10,					//	スティック入力中
		NO_STICK,					//	スティック入力なし	

		/// <summary>
		/// Flick and stick directions follow numpad digits: 2 is down, 4 is left, 6 is right and 8
		/// is up. The digit is the last digit of the value, as in FLICK_2=12 and FLICK_8=18.
		/// </summary>
		FLICK_2=12,					//	フリック下
		FLICK_4=14,					//	フリック左
		FLICK=15,					//	フリック
		FLICK_6=16,					//	フリック右
		FLICK_8=18,					//	フリック上

		ON_ATTACK=20,				//	通常攻撃
		HOLD_ATTACK,				//	通常攻撃押しっぱなし
		RELEASE_ATTACK,				//	通常攻撃を離したとき
		CHARGE_RELEASE_ATTACK,		//	通常攻撃を離したとき溜めてたら
		ON_JUST_ATTACK,				//	ジャス攻撃
		CHARGE_HOLD_ATTACK,			//	ニュートラル溜め継続時
		ON_JUST_HOLD_ATTACK,		//	ジャス攻撃_HOLDボタン
		ON_REPEAT_ATTACK,			//	連打時
		ON_DODGE_AND_ATTACK,		//	回避とタップ同時
		ON_NEUTRAL_ATTACK,			//	ニュートラル
		RELEASE_ATTACK_AND_BACK,	//	通常攻撃を離したとき かつ 後ろスティック入力中
		ON_JUST_RELEASE_ATTACK,		//　ジャス攻撃（ボタン時リリース検知）
		ON_GUARD_AND_ATTACK,		//　ガードとタップ同時

		ON_SKILL_ANY=40,				//	スキル1 ～ EXアタック共通
		/// <summary>
		/// ON_SKILL1..ON_SKILL8 are 50..57, so the skill number is the value minus 49.
		/// </summary>
		ON_SKILL1=50,				//	スキル1
		ON_SKILL2,					//	スキル2	
		ON_SKILL3,					//	スキル3 
		ON_SKILL4,					//	スキル4
		ON_SKILL5,					//	スキル5 
		ON_SKILL6,					//	スキル6 
		ON_SKILL7,					//	スキル7
		ON_SKILL8,					//	スキル8
		/// <summary>
		/// The implicit members after this one run 61–65.
		/// </summary>
		ON_SUPER_SKILL = 60,		//	超必殺技
		ON_SUPER_SKILL_IN_AIR_DAMAGE,	//	空中被ダメージ中超必殺技
		ON_SUPER_SKILL_COOP_LOCKED,		//	共闘中の専用超必殺技成功
		ON_SUPER_SKILL_COOP_LOCK_FAILED,	//	共闘中の専用超必殺技失敗
		NO_STOP_SUPER_SKILL_SUCCESS,	//	フォロー回避必殺技
		NO_STOP_FORCE_SUPER_SKILL,		//	フォロー回避必殺技(絶対成功)
		/// <summary>
		/// The stick members are 70 + numpad digit, with front and back relative to facing: 71 is
		/// back-down and 79 is front-up. 75 (neutral) is unused.
		/// </summary>
		STICK_BACK_DOWN=71,			//	後方下
		STICK_DOWN=72,				//	下
		STICK_FRONT_DOWN=73,		//	前方下
		STICK_BACK=74,				//	後ろ
		STICK_FRONT=76,				//	前
		STICK_BACK_UP=77,			//	後方上
		STICK_UP=78,				//	上
		STICK_FRONT_UP=79,			//	前方上

		LEVER_ROUND=81,				//	かぎりなく近い角度
		GROUND = 100,	//	地上
		END_ANIME,		//	アニメ終了した時
		END_MOVE,		//	移動終了した時
		END_DAMAGE,		//	飛行ダメージ終了した時
		END_SIDE_BOUND,		//	横バウンド終了した時
		END_TOP_BOUND,		//	縦バウンド終了した時
		END_GROUND_BOUND,		//	地上バウンド終了した時
		END_STUN = 110,		//	スタン終了
		END_FREEZE,	//	凍結終了
		END_FREEZE_AIR,	//	空中凍結終了
		END_MOVE_ADN_DEAD = 120,	//	移動終了した && 自分が死亡終了した
		ALL_WAVE_END = 130,		//	wave 演出終了した時
		MOVE_OUT_MAP = 140,		//	画面外に出た時
		MOVE_HIT_WALL,				//	壁に当たった時
		INSIDE_MAP_WIHDTH = 150,	//	マップ中心からの左右距離マップ内に収まってるか
		INSIDE_MAP_HEIGHT,			//	マップ中心からの上下距離マップ内に収まってるか
		OUTSIDE_MAP_WIHDTH = 160,	    //	マップ中心からの左右距離マップ外か
		OUTSIDE_MAP_HEIGHT,			//	マップ中心からの上下距離マップ外か
		TIMER_OVER_LIMIT = 170,	    //	指定時間を越えた
		MAP_LEFT_SIDE = 180,	    //	マップ左側
		IS_AIR = 190,	    			//	空中にいる
		/// <summary>
		/// The values here are not in declaration order. MAP_LEFT_SIDE is 180, COUNT_BUFF... are
		/// 181/182, PLAYER_NO_HIT_BLOCK_BOX is 192 and MAP_WIDTH_OVER is 193.
		/// </summary>
		PLAYER_HIT_BLOCK_BOX = 191,	    			//	ブロックボックスヒット
		PLAYER_NO_HIT_BLOCK_BOX,	    //	ブロックボックスヒットしてない
		COUNT_BUFF_GREATER_100 = 181,	//	バフ値が100以上
		PARENT_COUNT_BUFF_GREATER_100 = 182,	//	親のバフ値が100以上
		MAP_WIDTH_OVER = 193,	    			//	マップから出ている

		HIT_BULLET_ATTACK = 199, //	攻撃弾がHIT吹っ飛ばし時
		HIT_ATTACK = 200,	//	攻撃がHIT時
		ON_DAMAGE = 201,	//	ダメージを受けた
		/// <summary>
		/// Implicit values continue from 201: ENABLE_HIT_ATTACK is 202, HP_UNDER_00PAR is 210,
		/// HP_UNDER_90PAR is 219 and ON_WEEK_ELEMENT_DAMAGE2 is 221. That leaves 222–229 free
		/// before 230.
		/// </summary>
		ENABLE_HIT_ATTACK,	
		ON_COUNTER,		//	カウンター弾を撃知
		RELEASE_THROW_CHILD,	//	下記の投げた時に子が破棄されていた
		ROOT_PARENT_DAMAGE,		//	投げられて破棄された
		NO_HOMING_TARGET,		//	ホーミングターゲットなし
		HOMING_TARGET_KUNOHERAI,//	ホーミングターゲットがクノヘライ
		ENABLE_HIT_ATTACK_AND_DAMAGE_MODE,	//	ダメージOKでヒット可能が受け取った
		HIT_ATTACK_ON_ENEMY,	//	敵にHIT時
		HP_UNDER_00PAR,		//	HP無し状態
		HP_UNDER_10PAR,		//	HP10%以下
		HP_UNDER_20PAR,		//	HP20%以下
		HP_UNDER_30PAR,		//	HP30%以下
		HP_UNDER_40PAR,		//	HP40%以下
		HP_UNDER_50PAR,		//	HP50%以下
		HP_UNDER_60PAR,		//	HP60%以下
		HP_UNDER_70PAR,		//	HP70%以下
		HP_UNDER_80PAR,		//	HP80%以下
		HP_UNDER_90PAR,		//	HP90%以下
		ON_WEEK_ELEMENT_DAMAGE, //	弱点ダメージを受けた
		ON_WEEK_ELEMENT_DAMAGE2, //	弱点ダメージを受けた
		NO_HIT_ATTACK = 230,		//	Hit無し
		HIT_ATTACK_ON_FAKE_CLONE = 240,	//	HIT かつ FAKE_CLONE 状態時
		/// <summary>
		/// COMBO_OVER_00..COMBO_OVER_100 are 250..260, and each step is ten more hits.
		/// </summary>
		COMBO_OVER_00 = 250,	//	連続HIT 0 回以上
		COMBO_OVER_10,			//	連続HIT 10 回以上
		COMBO_OVER_20,			//	連続HIT 20 回以上
		COMBO_OVER_30,			//	連続HIT 30 回以上
		COMBO_OVER_40,			//	連続HIT 40回以上
		COMBO_OVER_50,			//	連続HIT 50 回以上
		COMBO_OVER_60,			//	連続HIT 60 回以上
		COMBO_OVER_70,			//	連続HIT 70 回以上
		COMBO_OVER_80,			//	連続HIT 80回以上
		COMBO_OVER_90,			//	連続HIT 90回以上
		COMBO_OVER_100,			//	連続HIT 100回以上
		PARENT_DEAD = 270,			//	親が死亡
		LAST_HIT_TARGET_UNTHROWN,	//	最後に HIT したターゲットが投げ飛ばされてない
		HIT_ATTACK_OR_SHADOW,		//	今回の攻撃で SHADOW が Hit
		ENABLE_HIT_ATTACK_ON_NPC,	//	NPC にヒットした
		HOMING_TARGET_DOWN_MODE,	//	ホーミング中のターゲットがダウン状態
		HOMING_TARGET_HP_ZERO,		//	ホーミング中のターゲットが死亡
		DUSH_ATTACK_ON_ATTACK = 300,		//	要素：ダッシュ攻撃走り中 かつ 通常攻撃（ジャス攻撃）
		/// <summary>
		/// The EX_ATTACK_FLICK members use 310 + the same numpad digit as FLICK. EX_ATTACK_FLICK
		/// (315) matches FLICK (15).
		/// </summary>
		EX_ATTACK_FLICK_2 = 312,		//	要素：スキル2 かつ フリック下
		EX_ATTACK_FLICK_4 = 314,		//	要素：スキル2　かつ フリック左
		EX_ATTACK_FLICK = 315,		//	要素：スキル2　かつ フリック
		EX_ATTACK_FLICK_6 = 316,		//	要素：スキル2　かつ フリック右
		EX_ATTACK_FLICK_8 = 318,		//	要素：スキル2　かつ フリック上
		EX_DASH_FLICK = 320,			//	要素：EXダッシュ走り中 かつ フリック入力中
		SKILL_DASH_FLICK = 321,				//	要素：EXダッシュ走り中 かつ フリック入力中
		BOW_HIT_ATTACK = 330,						// 闇へつらうものHIT時一瞬スキルキャンセル

		//弓でつかう可能性のあるモードチェンジ※メインモードスキルキャンセル用
		MODE_CHANGE_ON_ATTACK = 340,
		/// <summary>
		/// The MODE_CHANGE_ON_FLICK members use 340 + the numpad digit.
		/// </summary>
		MODE_CHANGE_ON_FLICK_2 = 342,		//	要素：通常攻撃中で Hit したらかつ フリック下
		MODE_CHANGE_ON_FLICK_4 = 344,		//	要素：通常攻撃中で Hit したらかつ フリック左
		MODE_CHANGE_ON_FLICK_6 = 346,		//	要素：通常攻撃中で Hit したらかつ フリック右
		MODE_CHANGE_ON_FLICK_8 = 348,		//	要素：通常攻撃中で Hit したらかつ フリック上

		ONIMARU_BUFF_END_ANIME = 350,				//	アニメ終了したらかつ baffEnable が ON
		MODE_CHANGE_BUFF_END_ANIME,			//	アニメ終了したらかつ baffEnable が ON
		MODE_CHANGE_BUFF_AUTO,				//	baffEnable が ON
		MODE_CHANGE_FLICK,					//	通常攻撃中自動でフリック状態になったら
		MODE_CHANGE_STICK,					//	通常攻撃中自動でフリック状態になったら

		RECOVER_BUFF_HOLD_ATTACK = 360,		//	弾を扱う阿月用
		RECOVER_BUFF_HOLD_ATTACK_AND_GROUND,	//	同上

		ON_STICK_TAP_WHEN_CAN_WOODEN_DUMMY = 370,	//	スティックタップ中かつ可能な場合
		ON_DEAD_WHEN_CAN_WOODEN_DUMMY,				//	ダメージを受けて死んだら可能な場合

		COMMON_THROW_ENABLE_HIT_ATTACK_AND_DAMAGE_MODE = 380,	//	投げ着弾時ダメージ可能になった

		FINISHED_ADV_EVENT = 400,

		/// <summary>
		/// RANDOM_0..RANDOM_9 are 410..419, and each step adds 10 percent.
		/// </summary>
		RANDOM_0 = 410,	//	___0% 確率
		RANDOM_1,		//	___10% 確率
		RANDOM_2,		//	___20% 確率
		RANDOM_3,		//	___30% 確率
		RANDOM_4,		//	___40% 確率
		RANDOM_5,		//	___50% 確率
		RANDOM_6,		//	___60% 確率
		RANDOM_7,		//	___70% 確率
		RANDOM_8,		//	___80% 確率
		RANDOM_9,		//	___90% 確率

		/// <summary>
		/// The FORM members are 430..439. The BULLET_ROOT members declared below are 420..424, so
		/// they fill the gap between RANDOM and FORM.
		/// </summary>
		FORM_0 = 430,		//	0身体
		FORM_1,		//	1身体
		FORM_2,		//	2身体
		FORM_3,		//	3身体
		FORM_4,		//	4身体
		FORM_5,		//	5身体
		FORM_6,		//	6身体
		FORM_7,		//	7身体
		FORM_8,		//	8身体
		FORM_9,		//	9身体

		BULLET_ROOT_PARENT_MODE_CHANGE = 420,	//	親機体がモードチェンジ
		BULLET_ROOT_PARENT_NO_WORLD_BUFF,		//	親機体がワールドバフかかってない（移植機影用）
		BULLET_CREATOR_MODE_CHANGE,				//	生成者がモードチェンジ
		BULLET_ROOT_PARENT_RELEASE_THROW_CHILD,	//	親の子が投げ消した
		BULLET_ROOT_PARENT_CLEAR,				//	親が GROUND ステートに戻った

		CHARACTER_TYPE_NO_PLAYER = 440,	//	プレイヤー機体では無い
		COPIED_LEADER_SKILL = 450,	//	真川のリーダスキル
		COPY_ANIME_NOW = 451,	//	ごっこ状態で戻る途中(uniqueIndex = 176)
		QUEST_CLEAR = 460,				//	クエストのクリア状態を見る(isClear)

		/// <summary>
		/// Following the comment's rule, num = 256 gives 256/1024, a 25 percent chance.
		/// </summary>
		RANDOM_1_1024 = 470,	//	(s_rand_1024.Next() % 1024) < num
		/// <summary>
		/// These members come in pairs. FOUND is 500 + 2k and LOST is FOUND + 1, over five types in
		/// the order JIN, GI, REI, CHI, SHIN.
		/// </summary>
		TYPE_JIN_MATCH_FOUND = 500,	//	敵機体に訓がいる
		TYPE_JIN_MATCH_LOST = 501,	//	敵機体に訓がいない
		TYPE_GI_MATCH_FOUND= 502,	//	敵機体に義がいる
		TYPE_GI_MATCH_LOST= 503,	//	敵機体に義がいない
		TYPE_REI_MATCH_FOUND= 504,	//	敵機体に礼がいる
		TYPE_REI_MATCH_LOST= 505,	//	敵機体に礼がいない
		TYPE_CHI_MATCH_FOUND= 506,	//	敵機体に智がいる
		TYPE_CHI_MATCH_LOST= 507,	//	敵機体に智がいない
		TYPE_SHIN_MATCH_FOUND= 508,	//	敵機体に信がいる
		TYPE_SHIN_MATCH_LOST= 509,	//	敵機体に信がいない

		/// <summary>
		/// These members keep the same type order as above, one per value from 510.
		/// </summary>
		TYPE_JIN_MATCH_FOUND_WHEN_CHANGED = 510,	//	機体を変更した時に、敵機体に訓がいる
		TYPE_GI_MATCH_FOUND_WHEN_CHANGED = 511,		//	機体を変更した時に、敵機体に義がいる
		TYPE_REI_MATCH_FOUND_WHEN_CHANGED = 512,	//	機体を変更した時に、敵機体に礼がいる
		TYPE_CHI_MATCH_FOUND_WHEN_CHANGED = 513,	//	機体を変更した時に、敵機体に智がいる
		TYPE_SHIN_MATCH_FOUND_WHEN_CHANGED = 514,	//	機体を変更した時に、敵機体に信がいる

		/// <summary>
		/// Only this member is explicit; the next one is 1001.
		/// </summary>
		STICK_AND_SKILL1_AND_TARGET_REV = 1000,	//	後ろスティック ＋ スキル１ ＋ ターゲットが反転方向
		STICK_AND_SKILL1_AND_TARGET_FRONT,				//	前スティック ＋ スキル１ ＋ ターゲットが前方向

		STICK_FRONT_TARGET_AND_SKILL1_AND = 1010,	//	前スティック ＋ ターゲットが前方向 ＋スキル１
		STICK_BACK_TARGET_AND_SKILL1_AND,	//	後スティック ＋ ターゲットが前方向 ＋スキル１
		BACK_TARGET,						//	後ろにターゲット
		THIS_SIDE_TARGE,					//	同じ側な位置にターゲット
		OTHER_SIDE_TARGE,					//	別な側な位置にターゲット

		DIR_BACK_TARGET_ON_MOVE = 1020,		//	反転方向にターゲットがいる かつ　移動中
		DIR_BACK_TARGET,					//	反転方向にターゲットがいる
		DIR_BACK_TARGET_POSITION_ON_MOVE,	//	位置バックターゲット ＋ 移動中
		TARGET_DEAD,						//	ターゲットが死亡
		END_FAKE_CLONE_ATTACK,				//	幻影の攻撃が終わったか

		//	応答躱
		OUGI_COIN_PARTTERN_00 = 1030,	//	応答躱を 100%の確率と見て生成するか
		/// <summary>
		/// These members are 1031..1040, one step of ten percent each, so OUGI_COIN_PARTTERN_100 is
		/// 1040.
		/// </summary>
		OUGI_COIN_PARTTERN_10,			//	応答躱を  10%の確率と見て生成するか
		OUGI_COIN_PARTTERN_20,			//	応答躱を  20%の確率と見て生成するか
		OUGI_COIN_PARTTERN_30,			//	応答躱を  30%の確率と見て生成するか
		OUGI_COIN_PARTTERN_40,			//	応答躱を  40%の確率と見て生成するか
		OUGI_COIN_PARTTERN_50,			//	応答躱を  50%の確率と見て生成するか
		OUGI_COIN_PARTTERN_60,			//	応答躱を  60%の確率と見て生成するか
		OUGI_COIN_PARTTERN_70,			//	応答躱を  70%の確率と見て生成するか
		OUGI_COIN_PARTTERN_80,			//	応答躱を  80%の確率と見て生成するか
		OUGI_COIN_PARTTERN_90,			//	応答躱を  90%の確率と見て生成するか
		OUGI_COIN_PARTTERN_100,			//	応答躱を 100%の確率と見て生成するか

		//	天輿星（テンヨセイ）
		HOSHITUKI_FATAL_COMMON = 1100,	//	天輿を星付けるものの定義（ザコ）
		HOSHITUKI_FATAL_ELITE = 1101,	//	天輿を星付けるものの定義（精鋭）
		HOSHITUKI_FATAL_BOSS = 1102,	//	天輿を星付けるものの定義（ボス）
		HOSHITUKI_FATAL_SCENARIO = 1103,	//	天輿を星付けるものの定義（シナリオ）
		HOSHITUKI_FATAL_NAMED = 1104,	//	天輿を星付けるものの定義（名有）

		//	モード
		BUFF_CHECK_NANAKA = 2001, //	モードチェックバフフラグが立っているかどうか（七香専用遷移）
		BUFF_CHECK_YAYOI = 2002, //	モードチェックバフフラグが立っているかどうか（弥生専用遷移）
		ATTACKER_IS_KUWANAGO = 2003, //	攻撃者が桑凪か
	}
}
