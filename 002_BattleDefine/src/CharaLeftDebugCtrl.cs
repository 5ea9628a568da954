using UnityEngine;

// キャラ自爆デバッグメニュー
public class CharaLeftDebugCtrl : MonoBehaviour
{

}
