/// <summary>
/// システムボタンの移動・回転
/// </summary>
public class CharacterViewSystemButtonCtrl : CharacterViewEdgePositionBase
{
}
