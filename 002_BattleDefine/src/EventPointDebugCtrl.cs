using UnityEngine;
using UnityEngine.UI;
using SerializeField.Menu.Battle;

/// <summary>
/// イベントポイントのデバッグ制御
/// </summary>
public class EventPointDebugCtrl : MonoBehaviour
{
}
