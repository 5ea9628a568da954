/*
 * Battle-wide constants shared by the rest of the battle code: tuning numbers for time, distance
 * and rates, negative sentinel times, network unit ID ranges, and string keys naming elements,
 * effects, camera actions, gimmick events, sound effects, voices and music. Nothing here computes
 * anything, so each value matters only through the code that reads it. The strings act as lookup
 * keys, so editing one changes what it matches, while renaming a constant keeps its value. Several
 * keys share the same text, and the numeric ID ranges are laid out to meet without overlapping.
 */
namespace BattleDefine
{
	/// <summary>
	/// Every member is const, so its value is copied into each compiled caller at build time; an
	/// assembly that uses these constants sees a change only after it is rebuilt.
	/// </summary>
	public class Define
	{
		public const int STATUS_DIGIT_NUM_FILTER = 10000;

		// ＣＯＯＰプレイ時　最大ＣＯＯＰ人数
		public const int MAX_COOP_PLAYER = 3;

		// 凍傷の持続時間
		public const float FROST_BITE_TIME = 5.0f;
		/// <summary>
		/// Key for the frost bite condition, paired with the duration FROST_BITE_TIME just above.
		/// </summary>
		public const string FROST_BITE_STRING = "frost_bite";

        //----属性一覧ここから-------------------------------------
        public const string ATTACK_ELEMENT_DARKNESS = "darkness";
		/// <summary>
		/// Each of the ten elements has a plain key and a normal attack key made by appending
		/// _normalattack to it, for example fire and fire_normalattack; keep both halves in step
		/// when adding an element.
		/// </summary>
		public const string NORMAL_ATTACK_ELEMENT_DARKNESS = "darkness_normalattack";

		public const string ATTACK_ELEMENT_LIGHT = "light";
		public const string NORMAL_ATTACK_ELEMENT_LIGHT = "light_normalattack";

		public const string ATTACK_ELEMENT_SOIL = "soil";
		public const string NORMAL_ATTACK_ELEMENT_SOIL = "soil_normalattack";

		public const string ATTACK_ELEMENT_THUNDER = "thunder";
		public const string NORMAL_ATTACK_ELEMENT_THUNDER = "thunder_normalattack";

		public const string ATTACK_ELEMENT_FIRE = "fire";
		public const string NORMAL_ATTACK_ELEMENT_FIRE = "fire_normalattack";

		public const string ATTACK_ELEMENT_TREE = "tree";
		public const string NORMAL_ATTACK_ELEMENT_TREE = "tree_normalattack";

		public const string ATTACK_ELEMENT_ICE = "ice";
		public const string NORMAL_ATTACK_ELEMENT_ICE = "ice_normalattack";

		public const string ATTACK_ELEMENT_METAL = "metal";
		public const string NORMAL_ATTACK_ELEMENT_METAL = "metal_normalattack";

		public const string ATTACK_ELEMENT_WATER = "water";
		public const string NORMAL_ATTACK_ELEMENT_WATER = "water_normalattack";

		public const string ATTACK_ELEMENT_WIND = "wind";
		public const string NORMAL_ATTACK_ELEMENT_WIND = "wind_normalattack";
        //----属性一覧ここまで-------------------------------------

        // ■ロード時間
        public const float LOADING_RATE_UI				= (0.1f);
		/// <summary>
		/// These progress fractions rise in the order they are listed, from 0.1 for the UI to 1 at
		/// the end, so stepping through them in that order never moves progress backward;
		/// PLAYER_EFFECT and MAP share 0.5, so they report the same point.
		/// </summary>
		public const float LOADING_RATE_PLAYER			= (0.4f);
		public const float LOADING_RATE_FRIEND			= (0.45f);
		public const float LOADING_RATE_PLAYER_EFFECT	= (0.5f);
		public const float LOADING_RATE_MAP				= (0.5f);
		public const float LOADING_RATE_ENEMY			= (0.7f);
		public const float LOADING_RATE_EFFECT			= (0.8f);
		public const float LOADING_RATE_SE				= (0.9f);
		public const float LOADING_RATE_END				= (1f);

		// ■汎用定数
		// 空中コンボのダウン復帰時間
		public const float AIR_DAMAGE_DEFAULT_TIME = 0.5f;

		// 自動終了なしのマスター指定
		public const float MASTER_INF_END_TIME						= (-1f);
		// ダメージ後の行動が出来るまでの復帰時間の値（弱・強）
		public const float MASTER_DAMAGE_END_TIME					= (-2f);
		// ダメージ後の行動が出来るまでの復帰時間の値（地上弱）
		public const float MASTER_DAMAGE_END_TIME_GROUND			= (-3f);
		// ダメージ後の行動が出来るまでの復帰時間の値（空中弱）
		public const float MASTER_DAMAGE_END_TIME_AIR				= (-4f);
		// ダメージ後の行動が出来るまでの復帰時間の値（上強）
		public const float MASTER_DAMAGE_END_TIME_UPPER				= (-5f);
		// ボディ・バレット共通　ひるみ終わる
		public const float MASTER_BODY_BULLET_END_TIME				= (-10f);
		// ダメージ後の行動が出来るまでの復帰時間の値（壁弱）
		public const float MASTER_WALL_DAMAGE_END_TIME				= (-11f);
		/// <summary>
		/// All of these MASTER end times are negative and distinct, -1 to -5 and -10 to -15, which
		/// keeps them apart from one another and from any ordinary non-negative time; a new marker
		/// needs a negative value not used here, such as -6.
		/// </summary>
		public const float MASTER_GROUND_DAMAGE_END_TIME			= (-12f);
		public const float MASTER_CAMERA_SIDE_DAMAGE_END_TIME		= (-13f);
		public const float MASTER_WALL_DAMAGE_FIELD_ON_END_TIME		= (-14f);
		public const float MASTER_WALL_DAMAGE2_END_TIME				= (-15f);

		// HIT表現用座標の高さ
		public const float SHAPE_HEIGHT								= 0.4f;
		/// <summary>
		/// The XZ-only height is 100, far above SHAPE_HEIGHT at 0.4.
		/// </summary>
		public const float SHAPE_HEIGHT_ONLYXZ						= 100.0f;// XZのみをみる場合の高さ
		// それ以外の表現用座標の高さ
		public const float COOP_DAMAGE_HEIGHT						= 0.6f;

		/// <summary>
		/// Stored squared, 0.25 times 0.25 = 0.0625, so it can be compared with a squared distance
		/// without taking a square root; it corresponds to a distance of 0.25.
		/// </summary>
		public const float ENEMY_AI_MOVE_END_SQR					= 0.25f * 0.25f;
		public const float ENEMY_ETERNAL_COOLTIME					= -1.0f;

		/// <summary>
		/// The OVER cool time is exactly twice the normal one, 20 against 10.
		/// </summary>
		public const float SWITCH_COOL_TIME							= 10.0f;
		public const float SWITCH_COOL_TIME_OVER					= 20.0f;

		public const float MOVE_SPEED								= 0.04f;
		public const float COOP_TIME_OUT							= 30.0f;		// COOP時に遅延無く次の戦闘に入れなかった場合のタイムアウト時間

		public const float ACCELE_MOVE_RATE							= 0.5f;			// 加速度移動開始レート
		public const float ACCELE_MOVE_RATE_MID						= 0.7f;			// 加速度移動開始レート
		public const float ACCELE_MOVE_RATE_LOW						= 0.95f;		// 加速度移動開始レート（超期待値メイン）
		/// <summary>
		/// 1 / 16 evaluates to 0.0625.
		/// </summary>
		public const float ACCELE_MOVE_STEP							= 1.0f / 16f;	// 加速度移動無効化までのタメ秒数
		/// <summary>
		/// QUINT_ACCELE is the larger of the two, 1.8 against 1.5.
		/// </summary>
		public const float QUINT_ACCELE								= 1.8f;
		public const float QUART_ACCELE								= 1.5f;

		// 移動した距離が、ディスプレイ幅に対して、どれぐらいの割合を超えたら、
		// ジャンプローカット至近時に引いてもよいか（戻るモーション差し込みを許可）のしきい値
		public const float MOVE_RETURN_THRESHOLD					= (1f / 8f);

		/// <summary>
		/// Two threshold and rate pairs that go together by suffix: 100 with 0.05 and 150 with
		/// 0.07, so both the count and the rate grow from the first pair to the second.
		/// </summary>
		public const int 	COMBO_DAMAGE_NUM1						= (100);
		public const float 	COMBO_DAMAGE_RATE1						= (0.05f);
		public const int 	COMBO_DAMAGE_NUM2						= (150);
		public const float 	COMBO_DAMAGE_RATE2						= (0.07f);

		// カウンター演出っぽい
		public const float COUNTER_HITSTOP_TIME						= 0.75f;		// 強制動作停止時間
		public const float COUNTER_CAMERAVIB_Y						= 0.7f;			// 振動するカメラの初期位置
		public const float COUNTER_CAMERAVIB_TIME					= 1.25f;		// 強制振動を行うまでの時間

		// 対象に出来なくなる高さ
		public const float UNTARGETABLE_HEIGHT						= 2.5f;

		// ケガダウン 無敵
		public const float DOWN_INVALID_TIME = 1f;

		public const float DAMAGE_REVERSAL_SA_TIME = 0.5f;

		public const float BG_COLOR_BUFF_FADE_TIME = 0.2f;

		// ■ユニットのネットワーク固有ＩＤ
		public const ushort UNIT_ID_START_PLAYER	 = 0;
		/// <summary>
		/// Each END equals the next START, so reading them as start inclusive and end exclusive, as
		/// IsBulletUnitId does for bullets, gives ranges that touch without overlap: 3000 is a
		/// bullet and 4000 is not. UNDEFINE at 9999 lies beyond every END, and all values fit
		/// ushort, whose maximum is 65535.
		/// </summary>
		public const ushort UNIT_ID_END_PLAYER		 = 100;
		public const ushort UNIT_ID_START_ENEMY		 = 100;
		public const ushort UNIT_ID_END_ENEMY		 = 2000;
		public const ushort UNIT_ID_START_GIMMICK	 = 2000;
		public const ushort UNIT_ID_END_GIMMICK		 = 3000;
		public const ushort UNIT_ID_START_BULLET	 = 3000;
		public const ushort UNIT_ID_END_BULLET		 = 4000;
		public const ushort UNIT_ID_UNDEFINE		 = 9999;

		// バレット同期最大数
		public const int SYNC_BULLET_MAX_COUNT = 100;

		// バフアイコン表示上限(horizontalLayoutGroup.spacingとの兼ね合い)
		public const int UI_BUFF_ICON_NUM = 12;

		// フォッグバスター型で必要なスコア
		public const int AIM_SCORE = 100000;

		// settiong2/update時に参照する最大deltaTime.
		public const float MAXIMUM_DELTA_TIME_DEFAULT = 1f / 60f * 20f;
		/// <summary>
		/// The default cap above is 1 / 60 * 20, twenty 60-per-second frames or about 0.333
		/// seconds, while this battle cap is lower at 0.2.
		/// </summary>
		public const float MAXIMUM_DELTA_TIME_BATTLE = 0.2f;
		
		// 描画先解像度
		public const int DEFAULT_SCREEN_WIDTH = 1334;
		/// <summary>
		/// 1334 by 750 gives a ratio of about 1.779, close to 16:9, and IPHONEX_ANCHOR_OFFSET below
		/// is described against this same ratio.
		/// </summary>
		public const int DEFAULT_SCREEN_HEIGHT = 750;

		// view.motion params.
		public const string	MOTION_TYPE_PLAYER			= "player";
		public const string	MOTION_TYPE_ENEMY			= "enemy";
		public const string	MOTION_TYPE_GIMMICK			= "gimmick";
		public const string	MOTION_TYPE_PET				= "pet";
		public const string	MOTION_ANIM_MODEL			= "model";
		public const string	MOTION_ANIM_CONTINUE		= "continue";

		// ブロック成功エフェクト
		public const string	GUARD_EFFECT				= "SpineGuard";
		// High Guard
		public const string	EX_GUARD_EFFECT				= "ExGuard";
		/// <summary>
		/// A composite format string: string.Format with an index of 3 produces slice3.
		/// </summary>
		public const string	EX_GUARD_ANIME_FORMAT		= "slice{0}";
		// クリティカル成功エフェクト
		public const string	CRITICAL_EFFECT				= "CriticalHit";
		// BreakBlade Sucess Eff
		public const string	GRAB_EFFECT					= "GrabGuide";
		// ガードブレイクエフェクト
		public const string GUARD_BREAK_EFFECT			= "GuardBreak";

		// ヒットエフェクトの投げる方向のランダム化：999fで±180度
		public const float	HIT_EFFECT_RANDOM_ANGLE		= 999.0f;

		// 攻撃の表現対象指定
		public const string	ATTACK_TARGET_CHILD_POS_PARAM_DAMAGE_CENTER = "DamageBodyCenter";

		// カメラ効果
		// 振動開始
		public const string	CAMERA_VIB_EFFECT			= "CameraVib";
		/// <summary>
		/// Names ending in 2 are separate keys from their plain forms, such as CameraVib and
		/// CameraVib2; several on effects below also have a matching Reset key, for example
		/// CameraZoom2 with CameraZoomReset2.
		/// </summary>
		public const string	CAMERA_VIB_EFFECT2			= "CameraVib2";
		// ズーム
		public const string	CAMERA_ZOOM_EFFECT			= "CameraZoom";
		public const string	CAMERA_ZOOM_EFFECT2			= "CameraZoom2";
		// カメラ位置調整
		public const string	CAMERA_OFFSET_EFFECT		= "CameraOffset";
		// 回転
		public const string	CAMERA_ROT_EFFECT2			= "CameraRot2";
		// ズームOFF
		public const string	CAMERA_ZOOM_RESET_EFFECT	= "CameraZoomReset";
		public const string	CAMERA_ZOOM_RESET_EFFECT2	= "CameraZoomReset2";
		// カメラ位置調整OFF
		public const string	CAMERA_OFFSET_RESET_EFFECT	= "CameraOffsetReset";
		// 回転OFF
		public const string	CAMERA_ROT_RESET_EFFECT2	= "CameraRotReset2";
		// カメラ高さ補正
		public const string	CAMERA_HEIGHT_EFFECT		= "CameraExHeight";
		public const string	CAMERA_HEIGHT_RESET_EFFECT	= "CameraExHeightReset";
		// カメラ制限補正
		public const string CAMERA_LIMIT_OFFSET_EFFECT = "CameraLimmitOffset";
		public const string CAMERA_UNLIMIT_OFFSET_EFFECT_Y = "CameraUnlimitOffsetY";
		public const string	CAMERA_LIMIT_OFFSET_RESET_EFFECT= "CameraLimmitOffsetReset";
		// カメラ向き補正
		public const string	CAMERA_LOOK_AT_EFFECT		= "CameraLookAt";
		// パラメータ
		public const string	CAMERA_LOOK_AT_EFFECT_PARAM_HOMING_TARGET = "HomingTarget";
		/// <summary>
		/// Parameter texts named for the CameraLookAt effect; ExternTarget0 has the same text as
		/// GIMMICK_TIME_STOP_ON_PARAM_EXTERN_TARGET0, so the two are equal as strings.
		/// </summary>
		public const string	CAMERA_LOOK_AT_EFFECT_PARAM_EXTERN_TARGET0 = "ExternTarget0";
		public const string	CAMERA_LOOK_AT_EFFECT_PARAM_EXTERN_TARGET0_OR_SHADOW = "ExternTarget0OrShadow";
		public const string	CAMERA_LOOK_AT_EFFECT_PARAM_NON		= "Non";
		public const string	CAMERA_LOOK_AT_EFFECT_PARAM_NON_IN_CLEAR	= "NonInClear";
		// カメラ向き補正OFF
		public const string	CAMERA_LOOK_AT_RESET_EFFECT	= "CameraLookAtReset";
		// 向き追従速度
		public const string	CAMERA_LOOK_SPEED_EFFECT	= "CameraLookSpeed";
		public const string	CAMERA_LOOK_SPEED_RESET_EFFECT = "CameraLookSpeedReset";

		// ボスレンズ演出
		public const string CAMERA_BOSS_LENS_EFFECT		= "CameraBossLens";
		/// <summary>
		/// Among these boss keys, lens and zoom each have a Reset key, while the move and range Z
		/// keys do not.
		/// </summary>
		public const string	CAMERA_BOSS_ZOOM_EFFECT		= "CameraBossZoom";
		public const string	CAMERA_BOSS_ZOOM_RANGE_Z_EFFECT = "CameraBossZoomRangeZ";
		public const string CAMERA_BOSS_LENS_RESET_EFFECT = "CameraBossLensReset";
		public const string	CAMERA_BOSS_ZOOM_RESET_EFFECT = "CameraBossZoomReset";
		public const string	CAMERA_BOSS_MOVE_EFFECT		= "CameraBossMove";

		// ガラス割れ演出
		public const string CAMERA_SCREEN_BREAK			= "CameraScreenBreak";
		// 三日月スラッシュ演出を切り替え
		public const string CAMERA_SCREEN_SLASH			= "CameraScreenSlash";
		public const string CAMERA_SCREEN_THREE_SLASH	= "CameraScreenThreeSlash";
		public const string CAMERA_SCREEN_SLASH_AFTER	= "CameraScreenSlashAfter";
		// 三日月スラッシュ速度加算演出
		public const string CAMERA_SCREEN_SLASH_ADD_POLY_SPEED = "CameraScreenSlashAddPolySpeed";
		// 画面を揺らすための演出
		public const string CAMERA_MOVE_BROKEN_SCREEN	= "CameraMoveBrokenScreen";
		// 画面透過演出
		public const string CAMERA_SCREEN_BLEND_ALPHA		= "CameraScreenBlendAlpha";
		// カメラをモノクロ演出
		public const string	CAMERA_SCREEN_BLEND_MONO			= "CameraScreenBlendMono";

		// パラメータ
		public const string	CAMERA_PARAM_DEFAULT			= "Default";
		public const string	CAMERA_PARAM_FINISH_AT_HIGH		= "FinishAtHigh";

		// 特殊演出効果
		public const string	GIMMICK_ADD_ENEMY_EFFECT					= "AddEnemy";
		/// <summary>
		/// Entries with PARAM in the name are placed right after an event name, such as
		/// RecoverNextMotion after HideBuffEffect and HitTarget after DrawOrder.
		/// </summary>
		public const string GIMMICK_ADD_ELEMENT_PILLAR					= "AddElementPillar";
		public const string	DURATION_TIME_COUNTER_START					= "TimerStart";
		public const string	RELEASE_THROW_TARGET						= "ReleaseThrowTarget";
		public const string GIMMICK_MAP_EFFECT							= "FieldEvent";
		public const string GIMMICK_MAP_DISP_ON							= "FieldOn";
		public const string GIMMICK_MAP_DISP_OFF						= "FieldOff";
		public const string GIMMICK_MAP_LEVEL1_EFFECT					= "ChangeMapLevel1";
		public const string GIMMICK_MAP_LEVEL2_EFFECT					= "ChangeMapLevel2";
		public const string GIMMICK_AREA_USED_FLAG_NO					= "AreaUsedNo";
		public const string GIMMICK_AREA_USED_FLAG_ON					= "AreaUsedFlagOn";
		public const string GIMMICK_AREA_USED_FLAG_OFF					= "AreaUsedFlagOff";
		public const string GIMMICK_TIME_STOP_ON						= "TimeStopOn";
		public const string GIMMICK_TIME_STOP_ON_PARAM_EXTERN_TARGET0   = "ExternTarget0";
		/// <summary>
		/// ExternTargetAllAndShadow differs from the camera look-at ExternTarget0OrShadow, so the
		/// two are not interchangeable as strings.
		/// </summary>
		public const string GIMMICK_TIME_STOP_ON_PARAM_EXTERN_TARGET_AND_SHADOW = "ExternTargetAllAndShadow";
		public const string GIMMICK_TIME_STOP_OFF						= "TimeStopOff";
		public const string GIMMICK_SET_TIME_SCALE						= "SetTimeScale";
		public const string GIMMICK_SHADOW_HIDE							= "ShadowHide";
		public const string GIMMICK_SPINE_SIZE							= "SpineSize";
		public const string GIMMICK_CLEAR_CHILD_EFFECT					= "ClearChildEffect";
		public const string GIMMICK_REMOVE_CHILD_BULLET					= "RemoveChildBullet";
		public const string GIMMICK_PLAY_ADV_EVENT						= "AdvEvent";
		public const string GIMMICK_BG_COLOR							= "BgColor";
		public const string GIMMICK_BG_COLOR_RESET						= "BgColorReset";
		public const string GIMMICK_BG_GRD_COLOR						= "BgGrdColor";
		public const string GIMMICK_BG_GRD_COLOR_RESET					= "BgGrdColorReset";
		public const string GIMMICK_BG_GRD_POSITION						= "BgGrdPosition";
		public const string GIMMICK_BG_GRD_ORDER						= "BgGrdOrder";
		public const string GIMMICK_SCREEN_COLOR						= "ScreenColor";
		public const string GIMMICK_SCREEN_BLEND_ALPHA					= "ScreenBlendAlpha";
		public const string GIMMICK_SCREEN_BLEND_ADD					= "ScreenBlendAdd";
		public const string GIMMICK_SCREEN_BLEND_SUB					= "ScreenBlendSub";
		public const string GIMMICK_SCREEN_BLEND_NEGA					= "ScreenBlendNega";
		public const string GIMMICK_SCREEN_BLEND_MONO					= "ScreenBlendMono";
		public const string GIMMICK_START_FORMATION						= "StartFormation";
		public const string GIMMICK_MODE_CHANGE_TO_FAKE_CLONE			= "ModeChangeToFakeClone";
		public const string GIMMICK_RESET_PLAYER_TARGET					= "ResetPlayerTarget";
		public const string GIMMICK_SET_POSITION						= "SetPosition";
		public const string GIMMICK_HIDE_BUFF_EFFECT					= "HideBuffEffect";
		public const string GIMMICK_PARAM_HIDE_BUFF_EFFECT_RECOVER_NEXT_MOTION = "RecoverNextMotion";
		public const string GIMMICK_SHOW_BUFF_EFFECT					= "ShowBuffEffect";
		public const string GIMMICK_IS_SHOW_MINI_HP						= "IsShowMiniHP";
		public const string GIMMICK_COMBO_COUNT_EFFECT					= "ComboCountEffect";
		public const string GIMMICK_CUTIN_DESTROY						= "CutInDestroy";
		public const string GIMMICK_CHANGE_FORM							= "ChangeForm";
		public const string GIMMICK_DRAW_ORDER							= "DrawOrder";
		public const string GIMMICK_DRAW_ORDER_PARAM_HIT_TARGET			= "HitTarget";
		public const string GIMMICK_RESET_DAMAGE_COUNT					= "ResetDamageCount";
		public const string GIMMICK_SKIN								= "Skin";
		/// <summary>
		/// GIMMICK_SKIN_PARAM_DEFAULT, GIMMICK_BODY_SIZE_PARAM_DEFAULT, GIMMICK_PARAM_DEFAULT and
		/// CAMERA_PARAM_DEFAULT all hold Default, so a comparison by value treats them as the same.
		/// </summary>
		public const string GIMMICK_SKIN_PARAM_DEFAULT					= "Default";
		public const string GIMMICK_LAYER								= "Layer";
		public const string GIMMICK_BILLBOARD_Z							= "BillboardZ";
		public const string GIMMICK_BILLBOARD_Z_RESET					= "BillboardZReset";
		public const string GIMMICK_BODY_SIZE							= "BodySize";
		public const string GIMMICK_BODY_SIZE_PARAM_DEFAULT				= "Default";
		public const string GIMMICK_TARGET_COLOR						= "TargetColor";
		public const string GIMMICK_PARAM_DEFAULT						= "Default";
		public const string GIMMICK_GRAVITY								= "Gravity";
		public const string GIMMICK_SET_BILLBOARD_ZOFFSET				= "SetBillboardZOffset";
		public const string GIMMICK_SHADOW_AVATER_HOMING_FINISH			= "ShadowAvaterHomingFinish";

		// ダメージ数値を頭部に投げる特殊演出
		public const string DAMAGE_NUMBER_ONTO_TOP = "DamageNumberTop";
		public const string DAMAGE_NUMBER_ONTO_TOP_RESET = "DamageNumberTopReset";

		// 睦月カウンター成功
		public const string MUTSU_COUNTER_SUCCESS				= "MutsuCounterSuccess";

		// buff id
		public const string BUFF_ID_SWAMP						= "swamp";

		// イベント名
		public const string ROUND_CALL_EFFECT					= "RoundCall";
		/// <summary>
		/// boss_round_call is the start action name with a boss_ prefix.
		/// </summary>
		public const string ROUND_CALL_ACTION_NAME_START		= "round_call";
		public const string ROUND_CALL_ACTION_NAME_BOSS			= "boss_round_call";
		public const string RARE_ENEMY_APPEAR_EFFECT			= "RareEnemyAppear";
		public const string RARE_ENEMY_APPEAR_EFFECT_CHANCE     = "RareEnemyAppear02";
		public const string RARE_ENEMY_APPEAR_ACTION_NAME_START = "rare_enemy_Appear";
		public const string BOSS_APPEAR_EFFECT					= "CutInBossAppear";
		public const string BOSS_APPEAR_BACK_EFFECT				= "Boss_Appear";
		public const string DEFENSE_APPEAR_EFFECT				= "DefenseAppear";
		public const string FOCUS_LINE_EFFECT 					= "Focus_line";
		public const string DROP_EFFECT = "Drop";

		// SE
		public const string FOCUS_LINE_SE						= "se003";
		public const string ROUND_CALL_SE_A						= "se004_a";
		public const string ROUND_CALL_SE_B						= "se004_b";
		public const string GUARD_SE							= "se011";
		public const string EX_GUARD_SE                         = "se289_1";
		public const string ARMOR_SE							= "Armor";
		public const string CRITICAL_SE							= "se017";
		public const string MISS_SE								= "se451";
		/// <summary>
		/// TIME_UP_SE_A and TIME_UP_SE_B hold the same ids as ROUND_CALL_SE_A and ROUND_CALL_SE_B,
		/// so both events name the same sounds, yet editing one pair leaves the other unchanged.
		/// </summary>
		public const string TIME_UP_SE_A						= "se004_a";
		public const string TIME_UP_SE_B						= "se004_b";
		public const string SKILL_CHARGE_SE						= "s015";
		public const string SPECIAL_SKILL_CHARGE_SE				= "se074";
		public const string SPECIAL_SKILL_BREAK_SE				= "se513";
		public const string SWAMP_SE							= "se055";
		public const string GO_SIGN_SE							= "se048";
		public const string ITEM_DROP_SE						= "se056";
		public const string BOSS_APPEAR_SE						= "se087";
		public const string BOSS_APPEAR_JINGLE					= "jingle004014";
		public const string RARE_ENEMY_APPEAR_JINGLE      	    = "jingle004016";
		public const string RARE_CHANCE_ENEMY_APPEAR_JINGLE     = "jingle004017";
		/// <summary>
		/// ERROR holds a sound id in the same form as its neighbors, not an error code.
		/// </summary>
		public const string ERROR								= "se028";
		public const string AUTOBUTTON_SE						= "se274";
		public const string DEFENSE_APPEAR_JINGLE				= "jingle004015";
		public const string DEFENSE_APPEAR_NAME_SE				= "se282";

		// VOICE
		public const string VOICE_RETIRE						= "Retire";
		public const string VOICE_NEED_CONTINUE					= "NeedContinue";
		public const string VOICE_SWITCH_IN						= "SwitchIn";
		public const string VOICE_SWITCH_OK						= "SwitchOk";
		public const string VOICE_DAMAGE						= "Damage";
		public const string VOICE_WAKE							= "Wake";
		public const string VOICE_WEAK							= "Weak";
		public const string VOICE_PINCH							= "Pinch";

		// BGM
		public const string BGM_CLEAR							= "bgm004003";
		public const string BGM_RETIRE							= "bgm004009";
		/// <summary>
		/// The tutorial ids are the normal BGM_CLEAR and BGM_RETIRE ids with a t_ prefix.
		/// </summary>
		public const string TUTORIAL_BGM_CLEAR					= "t_bgm004003";
		public const string TUTORIAL_BGM_RETIRE					= "t_bgm004009";

		// 技スロット数
		public const int SKILL_NUM								= (4);
		// プレイヤーのコンビ人数
		public const int SWITCH_CHARACTER_NUM					= (2);

		// 床ギミック処理順
		public const int ORDER_GROUND_GIMMICK_B					= ( -6 );
		// 床ギミック処理順
		public const int ORDER_GROUND_GIMMICK_A					= ( -5 );

		// 敵が画面外に出ても死亡扱いにしないマージン
		public const float OUT_MAP_MARGIN						= ( 5.0f );

		// ジャンプローカット補正の追加
		public const string	AUTO_OFFSET_FOR_TARGET					= ( "AutoOffset" );
		// AUTO_OFFSET_FOR_TARGET のターゲットが、タゲ外のときは、ジャンプしない距離
		public const float AUTO_OFFSET_JUMP_LIMIT					= ( 4f );

		// 動作終了時にＹ座標を0にする追加動作
		public const string END_POSITION_Y_ZERO					= ( "EndPositionYZero" );

		// ターゲット位置補正の追加
		public const string	AUTO_OFFSET_FOR_TARGET_DAMAGE_CENTER = ("TargetDamageCenter");
		public const string	HOMING_TARGET_POS = ("HomingTargetPos");

		// 壁で位置を制限付き移動
		public const string WALL_BOUND = "WallBound";

		// 攻撃しない判定の追加
		public const string NORANGE								= ( "NORANGE" );

		// 背景キャンバスを一時的に消す
		public const string BG_CANVAS_DEACTIVATE = "BgDeactivate";
		// カメラが意地でも全員を映す
		public const string CAMERA_LOOK_AT_ALL = "CameraLookAtAll";

		// ボディーフライング毎に動く距離
		public const float BODY_FRYING_STEP = 0.5f;

		/// <summary>
		/// Two distinct keys, so the solo and coop auto mode values are looked up apart.
		/// </summary>
		public const string BATTLE_AUTOMODE_KEY					= "BattleAutoModeKey";
		public const string BATTLE_COOP_AUTOMODE_KEY			= "BattleCoopAutoModeKey";

		public const string CHARGE_LIMIT_FLUCTUATE				= "ChargeLimitFluctuate";

		// 戦闘研究所エリア内のみ
		public const string IN_BATTLE_MAP_AREA_ONLY				= "InBattleMapAreaOnly";
		// 戦闘研究所エリア内壁付き
		public const string IN_BATTLE_MAP_AREA_CONTAIN_WALL		= "InBattleMapAreaContainWall";

		// バトルカウント消化後かつ、プレイヤーが全滅した時にゲームオーバー処理をするまでのobserver上での猶予時間
		public const float COOP_GAMEOVER_TIMELIMIT = 21.0f;
		// プレイヤー再接続ctrlの値がGAMEOVER_TIMELIMIT以上になったとき、実際にバッテリーパートに移行するまでの待ち時間
		public const float COOP_GAMEOVER_TIMELDELAY = 3.0f;

		// 記録となるデータの数。
		public const int RECORD_CNT_MAX = 20;

		// ダメージと実際の移動量の差異に猶予をつけるために必要な定数
		// なるべく１帯に0.05単位で補正を入れていく
		public const float BLOW_DAMAGE_FORCE_END = 4.0f;
		/// <summary>
		/// Level up heights add 30 to both normal values: 100 becomes 130 for the base, 48 becomes
		/// 78 for the text.
		/// </summary>
		public const float CONDITION_TEXT_BASE_DEFAULT_HEIGHT = 100.0f;
		public const float CONDITION_TEXT_BASE_LV_UP_HEIGHT = 130.0f;
		public const float CONDITION_TEXT_DEFAULT_HEIGHT = 48.0f;
		public const float CONDITION_TEXT_LV_UP_HEIGHT = 78.0f;
		public const float DEFAULT_CAMERA_RESET_ZOOM_TIME = 0.2f;
		/// <summary>
		/// 元素ボーナス
		/// </summary>
		public const float ELEMENT_BONUS = 1.0f;
		/// <summary>
		/// 通常に反映される元素ボーナス
		/// </summary>
		public const float NORMAL_ATTACK_ELEMENT_BONUS = 0.5f;
		/// <summary> ダメージ時の移動角度 </summary>
		public const float DAMAGE_MOVE_ANGLE_15 = 15.0f;

		// バトルマップ：バトルエリア（スマートな言い方が思いつきません）
		// マップの幅は 6.0f * マップ数。カメラも6.0f基準で動いているのでこれを利用する。
		public const float ONE_SCREEN_MAP_WIDTH = 6.0f;
        // iPhoneXとUnityが維持する解像度16:9の差を埋める値
        //（デバイスの width, height に左右をくっつけた時に width/height = 1334/750 となる値）
        public const float IPHONEX_ANCHOR_OFFSET = 0.055f;

        // バトル撮影時の画像倍率のmax値
        public const int BATTLE_SCREEN_CAPTURE_MAX_WIDTH = 1024;
        /// <summary>
        /// The capture limits form a 2:1 box, 1024 wide by 512 high.
        /// </summary>
        public const int BATTLE_SCREEN_CAPTURE_MAX_HEIGHT = 512;

        /// <summary>対象のＨＰが一撃で倒しきれないとき大きいとわかるように使う定数</summary>
        public const int FATAL_HP = 99999;
        /// <summary>確定必殺の対象のＨＰ割合</summary>
        public const float FATAL_HP_RATE = 0.35f;
        /// <summary>星付剣豪必殺スキル発動率</summary>
        public const float HOSHITUKI_FATAL_SUCCESS_RATE = 0.2f;
		/// <summary>マップ幅の1画面の幅で割ったもの</summary>
		public const float MAP_WIDTH_OVER_NUM = 20.0f;

    }
}
