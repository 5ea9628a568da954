/// <summary>
/// Holds the rarity threshold; AccessorySellDialogCtrl shows its warning for accessories at or
/// above it.
/// </summary>
public class AccessorySceneDefine
{
    //交換確認ダイアログが必要なアクのレアリティ
    public static readonly RarityType NEED_CONFIRM_RARITY = RarityType.SR;
}
