using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// イベントポイントのデバッグ制御
/// </summary>
public class EventPointDebugCtrl : MonoBehaviour
{
}
