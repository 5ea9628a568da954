using UnityEngine;

/// <summary>
/// エモート再生ボタンの移動・回転
/// </summary>
public class CharacterViewPlayEmoteButtonCtrl : CharacterViewEdgeUIBase
{
}
