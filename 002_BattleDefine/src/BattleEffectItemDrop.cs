/*
 * Plays a drop effect for one DropVO, then flies its icon into the battle UI and records the drop.
 * Init places the effect, picks the gold or normal target and animation, and starts in WAIT
 * (hidden) when there is a delay. Update then runs WAIT, DROP and FRY in that order. After 1.0 of
 * m_Time the effect moves under the UI root, where each frame it eases toward TargetPos. On
 * arrival it adds the drop to the quest record, notifies BattleUI and reports IsEnd.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Runtime.CompilerServices;

public class BattleEffectItemDrop : BattleEffectBase
{
    /// <summary>
    /// WAIT counts down the delay with the effect hidden, DROP plays the drop animation in world
    /// space, and FRY moves the still image across the UI canvas.
    /// </summary>
    enum MODE
    {
        WAIT,
        DROP,
        FRY,
    }

    [SerializeField]
    private MODE m_Mode = MODE.DROP;

    private float m_DelayTime;
    private DropVO m_Drop;
    /// <summary>
    /// Random offset picked when FRY starts, with each axis in -10 to 10. Its weight (1 - d)
    /// shrinks to zero as the flight ends.
    /// </summary>
    private Vector3 m_Speed;
    /// <summary>
    /// Canvas-local point the icon flies to, taken from BattleUI for gold or normal drops.
    /// </summary>
    private Vector3 TargetPos { get; set; }
    private bool m_IsEnd;
    public override bool IsEnd { get { return m_IsEnd; } }

    /// <summary>
    /// ドロップ生成エフェクト処理初期化
    /// </summary>
    /// <param name="drop">ドロップ情報</param>
    /// <param name="pos">エフェクト生成場所</param>
    /// <param name="delayTime">時間(秒）</param>
    /// <param name="onComplete">エフェクト終了時に呼ばれる</param>
    public void Init(DropVO drop, Vector3 pos, float delayTime, Action<BattleEffectBase> onComplete)
    {
        m_Drop = drop;
        if(drop.IsGold)
        {
            TargetPos = BattleUI.Instance.GoldDropPos;
            m_Spine.AnimationName = "drop_gold";
        }
        else
        {
            TargetPos = BattleUI.Instance.NomalDropPos;
            m_Spine.AnimationName = "drop_normal";
        }

        // With zero or negative delay the mode stays at its serialized value and the Spine object
        // stays visible.
        if(delayTime > 0)
        {
            m_Mode = MODE.WAIT;
            m_Spine.gameObject.SetActive(false);
        }
        transform.position = pos;
        m_DelayTime = delayTime;
        // SE
        SQ_BattleCtrl.Instance.SoundManager.PlaySe2D(@"se056", 1.0f, 1.0f);
        // The base Init receives the completion callback after position, delay and animation are
        // set.
        Init(onComplete);
    }

    protected override void Update()
    {
        if(m_Mode == MODE.WAIT)
        {
            m_DelayTime -= SQ_BattleCtrl.Instance.GameDeltTime;
            
            if (m_DelayTime <= 0)
            {
                m_Mode = MODE.DROP;
                m_Spine.gameObject.SetActive(true);
            }
            // The early return also skips base.Update for every frame spent waiting.
            return;
        }

        if (m_Time > 1.0f && m_Mode == MODE.DROP)
        {
            m_Mode = MODE.FRY;

            Vector3 pos = transform.position;

            // ドロップエフェクトのUIを前面描画のため親を変更
            transform.SetParent(BattleUI.Instance.DropEffectRoot, false);
            // The Spine child is moved onto the parent's layer so it renders with the UI it now
            // belongs to.
            m_Spine.gameObject.layer = transform.parent.gameObject.layer;

            var canvas = SQ_BattleCtrl.Instance.CanvasScaler;
            // The world position saved before reparenting is converted to canvas-local space and
            // raised 200 units, so the flight starts above the drop point.
            transform.localPosition = CameraUtil.WorldPosToCanvasLocalPosForBattle(SQ_BattleCtrl.Instance.BattleCamera.TargetCamera, canvas, pos, transform.parent.GetComponent<RectTransform>()) + new Vector2(0f, 200f);
            
            float scale = canvas.referencePixelsPerUnit;
            // Multiplying by referencePixelsPerUnit scales the world-sized effect up to canvas
            // units.
            transform.localScale *= scale;
            
            // 画像変更
            if (m_Drop.IsGold)
            {
                m_Spine.AnimationName = "still_gold";
            }
            else
            {
                m_Spine.AnimationName = "still_normal";
            }
            m_Spine.Reset();
            m_Speed = new Vector3(UnityEngine.Random.Range(-10.0f,10.0f), UnityEngine.Random.Range(-10.0f, 10.0f));
        }
        else if(m_Mode == MODE.FRY)
        {// アイテムボックスに収まっていく
            Vector3 v = TargetPos - transform.localPosition;
            // Flight progress from 0 to 1 over the time between 1.0 and m_CurrentDestroyTime. For
            // example, with a destroy time of 3 and m_Time at 2, d is 0.5, so the icon covers half
            // the remaining gap plus half the random offset.
            float d = (m_Time - 1.0f) / (m_CurrentDestroyTime - 1.0f);
            transform.localPosition = transform.localPosition + v * d + m_Speed * (1.0f - d);
            // Arrival means within 10 canvas units of the target (squared distance 100), or
            // running past the destroy time.
            if(( v.sqrMagnitude < 100.0f ) || m_Time > m_CurrentDestroyTime)
            {// 収まったらインクリメントして自身を削除
                SVO.m_QuestRegisterBattleVO.m_Drop.Add(m_Drop);
                BattleUI.Instance.OnAddDrop();
                m_IsEnd = true;
            }
        }
        base.Update();
    }
}
