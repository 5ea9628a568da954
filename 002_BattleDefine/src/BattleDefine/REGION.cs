using UnityEngine;

/// <summary>
/// バトルで普遍的に使われる全定義.
/// </summary>
namespace BattleDefine
{
    /// <summary>
    /// 領域
    /// </summary>
    [System.Flags]
    public enum REGION
    {
        /// <summary>無し(デフォルトに使うか、設定や絞りに使う)</summary>
        NON = 0,
        /// <summary>プレイヤー属性</summary>
        PLAYER = 0x01,
        /// <summary>エネミー属性</summary>
        ENEMY = 0x02,
        /// <summary>エネミー(ギミック)</summary>
        ENEMY_GIMMICK = 0x04,
        /// <summary>マイペット(味方ペットだけを対象とする時)</summary>
        MY_PET = 0x08,
        /// <summary>プレイヤー(ギミック)</summary>
        PLAYER_GIMMICK = 0x10,
        /// <summary>自分</summary>
        SELF = 0x20,
        /// <summary>自分以外</summary>
        NOT_SELF = 0x40,
        /// <summary>AI回復 対象属性コード</summary>
        AI_HEAL_TARGET = 0x80,
        /// <summary>操作キャラのみ(オプションで使用されます)</summary>
        CRTL_PLAYER_ONLY = 0x100,
        /// <summary>飛んでいたりしないもの</summary>
        NOT_THROWN = 0x200,
        /// <summary>ロックオンによるホーミング</summary>
        ONLY_HOMING_TARGET = 0x400,
        /// <summary>親と同じは外す</summary>
        NOT_PARENT = 0x800,
        /// <summary>親Parentと同じであるか</summary>
        PARENT_HIT_TARGET = 0x1000,
        /// <summary>後衛キャラ</summary>
        BACK_GROUND_PLAYERS = 0x2000,
        /// <summary>共通モード使用時</summary>
        COMMON_MODE = 0x4000,
        /// <summary>プレイヤーで対象</summary>
        PLAYER_HIT_TARGET = 0x8000,
        /// <summary>ルート親のみ</summary>
        ROOT_PARENT_ONLY = 0x010000,
        /// <summary>同じ攻撃ID以外、攻撃無効者以外のみ</summary>
        NOT_SAME_ATTACK_INVALID_OTHER_ONLY = 0x020000,

        // 複合属性
        /// <summary>エネミー・プレイヤー(ギミック)</summary>
        ENEMY_AND_PLAYER_GIMMICK =
            ENEMY_GIMMICK |
            PLAYER_GIMMICK,
    }
}
