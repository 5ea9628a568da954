/// <summary>
/// チュートリアルのメッセージウィンドウ
/// 開閉はBaseUIのOpenRq/CloseRqで、閉じ切ったらチュートリアル終了とみなされる
/// </summary>
public class TutorialWindowCtrl : BaseUI
{
}
