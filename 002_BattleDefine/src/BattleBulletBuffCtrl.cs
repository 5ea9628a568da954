/*
 * Turns a bullet's own time scale and animation on when a bullet buff triggers, and off when it
 * ends.
 */
using UnityEngine;

public class BattleBulletBuffCtrl : MonoBehaviour
{
    /// <summary>
    /// 親のバフでbullet系のバフが実行されたら呼ばれる
    /// 親から実行される
    /// </summary>
    /// <param name="isShow">バフがトリガーされたのであればtrue、終わったらfalse</param>
    public void OnShowBuffEffect(BattleBullet parent, bool isShow)
    {
        parent.SetTimeScaleSelf(isShow ? 1 : 0);
        parent.SetAnimActive(isShow);
    }
}
