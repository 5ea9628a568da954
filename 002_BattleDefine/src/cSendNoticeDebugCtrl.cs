using UnityEngine;
using UnityEngine.UI;

/// <summary>
///  お知らせデバッグ用コントローラー
/// </summary>
public class cSendNoticeDebugCtrl : MonoBehaviour
{

}//cSendNoticeDebugCtrl
