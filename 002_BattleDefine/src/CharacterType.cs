/// <summary>
/// <para>キャラクター属性</para>
/// <para>ゲームプレイで影響のあるもの</para>
/// </summary>
public enum CharacterType
{
    /// <summary>
    /// Sparse values: 2 and 6 to 20 are unused, and TANK is 22 with DAMAGE 23.
    /// </summary>
    UNDEFINED       = 0,    // 未定義
    NORMAL          = 1,    // ノーマル
    SPEED           = 3,    // スピード
    LANCE           = 4,    // ランス
    BOW             = 5,    // アロー
    AREA            = 21,   // エリア
    DAMAGE          = 23,   // ダメージ
    TANK            = 22,   // タンク
}
