/// <summary>
/// アドベンチャースクリプトの定数.
/// 命令タイプの enum のメンバー名はスクリプトの命令名そのもの (Enum.Parse で読む) なので、全ての enum で重ならないこと.
/// </summary>
public static class ScriptCommandConst
{
    //========================================================
    //	選択肢の結果 (SVO._AdventureSelectorReturnValue)
    public const int ANSWER_DEFAULT = 0;	// 未選択
    public const int ANSWER_YES = 1;		// はい
    public const int ANSWER_NO = 2;			// いいえ

    //========================================================
    //	命令タイプ

    /// <summary> メッセージ </summary>
    public enum MessageType
    {
        MESSAGE,			// text に書いた文章を表示してタップを待つ
    }

    /// <summary> システム </summary>
    public enum SystemType
    {
        WAIT,				// time フレーム待つ
        END,				// スクリプト終了
    }

    /// <summary> 制御 </summary>
    public enum ControllType
    {
        LABEL,				// ラベルの定義
        JUMP,				// ラベルへ飛ぶ
    }

    /// <summary> 分岐 (val_L compare val_R が真なら true のラベル、偽なら false のラベルへ) </summary>
    public enum BranchType
    {
        IF,
    }

    /// <summary> 関数 </summary>
    public enum FunctionType
    {
        GET_TRUST_LV,		// chara_id のキャラの信頼度を to の変数に入れる
        RETURN_VALUE,		// return_value を選択結果として返す
        IS_EVENT_SPECIAL_CHARA,	// chara_id のキャラが event_id のイベントの特効キャラなら 1、違えば 0 を to の変数に入れる
    }

    /// <summary> フェード </summary>
    public enum FadeType
    {
        FADE_IN,
        FADE_OUT,
    }

    /// <summary> 画像 </summary>
    public enum ImageType
    {
        BG,					// 背景を bg の画像にする
        CHARA,				// pos の位置に chara の立ち絵を出す (color は 0xRRGGBB、light は明るさ、alpha は不透明度で 0～255)
        CHARA_CLEAR,		// pos の位置の立ち絵を消す
        CHARA_EFFECT,		// pos の位置に effect 番号のエフェクトを出す
        CHARA_SHAKE,		// pos の位置の立ち絵を time フレームの間、shake の幅で cycle 秒ごとに左右に揺らす
    }

    /// <summary> エモート (_WAIT は終わるまで次の命令に進まない) </summary>
    public enum EmoteType
    {
        EMOTE_LOAD,
        EMOTE_LOAD_WAIT,
        EMOTE_RELOAD,
        EMOTE_RELOAD_WAIT,
        EMOTE_SHOW,
        EMOTE_SHOW_WAIT,
        EMOTE_CLEAR,
        EMOTE_CLEAR_WAIT,
        EMOTE_SHAKE,		// pos の位置のエモートを time フレームの間、cycle 秒ごとに左右に揺らす (外力)
    }

    /// <summary> サウンド </summary>
    public enum SoundType
    {
        BGM,				// id の BGM を鳴らす
        BGM_STOP,			// BGM を止める
        SE,					// id の SE を鳴らす
        VOICE,				// id のボイスを鳴らす
    }

    /// <summary> バトル (アドベンチャー中のバトルキャラ) </summary>
    public enum BattleType
    {
        BATTLE_CHARA_MODE,	// id のキャラのモードを mode にする
    }

    //========================================================
    //	引数

    /// <summary> キャラの表示位置 </summary>
    public enum CharacterPosition
    {
        left,
        center,
        right,
    }

    /// <summary> キャラの向き </summary>
    public enum CharacterDirection
    {
        normal,
        reverse,
    }

    /// <summary> 話し手 </summary>
    public enum Talker
    {
        player,
        chara,
        monologue,
    }

    /// <summary> メッセージ窓の位置 </summary>
    public enum WindowPosition
    {
        left,
        center,
        right,
        player,
        togaki,		// ト書き
    }

    /// <summary> メッセージ窓の種類 </summary>
    public enum WindowType
    {
        normal,
        skip,
        crowd,
        thunder,
    }
}
