/// <summary>
/// 戻るボタンの移動・回転
/// </summary>
public class CharacterViewReturnButtonCtrl : CharacterViewEdgePositionBase
{
}
