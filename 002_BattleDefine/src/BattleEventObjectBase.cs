/*
 * When BillBoardUpdate is set, the object copies the battle camera's local rotation every frame.
 * Init is a no-op hook for subclasses.
 */
using UnityEngine;

public class BattleEventObjectBase : MonoBehaviour
{
    public bool BillBoardUpdate
    {
        get;
        set;
    }

    /*
        Initが複数回必要になる可能性が無いなら、Awakeを使えばいい
    */
    public virtual void Init(SkeletonAnimation anime)
    {

    }

    void Update()
    {
        if(BillBoardUpdate)
        {
            this.transform.localEulerAngles = SQ_BattleCtrl.Instance.BattleCamera.transform.localEulerAngles;
        }
    }
}
