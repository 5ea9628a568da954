/// <summary>
/// チュートリアルの説明ウィンドウ.
/// 開閉はBaseUIのOpenRq/CloseRqで行い、閉じ切ったらチュートリアル終了とみなす (TutorialManager.IsFinished).
/// </summary>
public class TutorialWindowCtrl : BaseUI
{
}
