/// <summary>
/// UI非表示ボタンの移動・回転
/// </summary>
public class CharacterViewHideButtonCtrl : CharacterViewEdgePositionBase
{
}
