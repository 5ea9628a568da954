using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// デバッグ用APIコントローラ
/// </summary>
public class DebugApiCtrl : MonoBehaviour {

}
