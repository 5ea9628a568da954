/// <summary>
/// <para>リソース名用キャラクター種別</para>
/// <para>キャラクターの形状ごとに分けたもの。</para>
/// </summary>
public enum CharacterResourceType
{
    /// <summary>
    /// Implicit values: POSE is 0 and ICON is 1, so the default is POSE.
    /// </summary>
    POSE,   // スタンディングやアタックなどの立ち絵
    ICON,   // 各ウィンドウにある、立ち絵無しのアイコン
}
