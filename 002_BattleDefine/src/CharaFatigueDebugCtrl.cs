using UnityEngine;

// キャラ疲労デバッグメニュー
public class CharaFatigueDebugCtrl : MonoBehaviour
{

}
