using UnityEngine;

// キャラ経験値デバッグメニュー
public class CharaExpDebugMenuCtrl : MonoBehaviour
{

}
