using System.Security.Authentication;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Live2D;

/// <summary>
/// デバッグ用調査シーンコントローラ
/// </summary>
public class DebugMenuCtrl : MonoBehaviour {
}
