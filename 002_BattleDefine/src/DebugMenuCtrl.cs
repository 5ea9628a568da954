using System.Security.Authentication;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// デバッグ用調査シーンコントローラ
/// </summary>
public class DebugMenuCtrl : MonoBehaviour {
}
