using UnityEngine;

/// <summary>
/// デバッグ用送信用クラス
/// </summary>
public class CustomSendButton : MonoBehaviour {
}
