using UnityEngine;

// デバッグの設定をデバッグプレハブからバトルに送る
public class BattleDebugCoopStart : MonoBehaviour
{
}
