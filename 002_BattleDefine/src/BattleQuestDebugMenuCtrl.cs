using UnityEngine;

/// <summary>
/// テスト進行無限攻略デバッグメニュー
/// </summary>
public class BattleQuestDebugMenuCtrl : MonoBehaviour
{

}
