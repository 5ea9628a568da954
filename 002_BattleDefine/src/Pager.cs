/*
 * Drives the page-indicator dots. Init creates one Pointer per page under the grid and highlights
 * the start page. SetPageDisplayFromIndex switches the highlighted dot, and through ChangePager it
 * plays the page-change sound only when the index actually changes and sound is on. Reset destroys
 * every dot and returns the index to 0. Init appends to the list without clearing it, so call
 * Reset before Init for a new page count.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// googlePlayの購入画面みたいなページ制御
/// </summary>
public class Pager : MonoBehaviour
{
    [SerializeField]
    private GameObject PointerPrefab    = null;      //!< Pointerプレハブ
    [SerializeField]
    private Transform  PointerGrid      = null;      //!< 親になるGrid

    /// <summary>
    /// Dots in page order, so list index equals page index.
    /// </summary>
    private List<Pointer> PointerList  = new List<Pointer>();   //!< Pointerリストなのです

    private int           m_CurrentIndex;               //!< 現在のページIndex

    /// <summary>
    /// When false, ChangePager updates the index without any sound.
    /// </summary>
    private bool          m_IsPlayPageChangeSE = true;   //!< ページ切り替え時にSEを再生するか

    public int currentIndex {
        get {
            return m_CurrentIndex;
        }
    }

    /// <summary>
    /// ページャー初期化用メソッド
    /// </summary>
    /// <param name="a_PageCount">ページ数</param>
    /// <param name="a_StartPageIndex">初期表示ページIndex</param>
    public void Init(int a_PageCount, int a_StartPageIndex = 0)
    {
        //必要なページ数分生成
        for (int i = 0; i < a_PageCount; i++)
        {
            Pointer pointer = PrefabHolder.InstantiatePrefabTo<Pointer>(PointerPrefab, PointerGrid);
            // The highlight runs before the index is stored, so Init can play the SE. For example,
            // starting at page 2 after Reset compares 0 with 2.
            PointerList.Add(pointer);
        }

        //指定ページ数を表示
        SetPageDisplayFromIndex(a_StartPageIndex);
        //現在ページIndex初期化
        m_CurrentIndex = a_StartPageIndex;
    }

    /// <summary>
    /// 指定ページのPointerをActiveし、他InActiveにするのです
    /// </summary>
    /// <param name="a_PageIndex">指定ページIndx</param>
    public void SetPageDisplayFromIndex(int a_PageIndex)
    {
        for (int i = 0; i < PointerList.Count; i++)
        {
            // An index outside 0 to Count - 1 leaves every dot inactive but is still stored as
            // current.
            if (i == a_PageIndex)
            {
                PointerList[i].SetActive();
            }
            else
            {
                PointerList[i].SetInActive();
            }
        }
        //ページ切り替わったから通知してあげないと！
        ChangePager(a_PageIndex);
    }

    /// <summary>
    /// Resetメソッド
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < PointerList.Count; i++)
        {
            Destroy(PointerList[i].gameObject);
            // The list is cleared after the loop, because removing entries inside it would skip
            // dots.
            PointerList[i] = null;
        }

        PointerList.Clear();

        m_CurrentIndex = 0;
    }

    /// <summary>
    /// ページ切り替え時のSE再生フラグ
    /// </summary>
    /// <param name="flag"></param>
    public void SetPlaySEFlag(bool flag) {
        m_IsPlayPageChangeSE = flag;
    }

    /// <summary>
    /// ページをHitさせたタイミングで引数ページのドットなのです
    /// </summary>
    /// <param name="a_PageIndex"></param>
    private void ChangePager(int a_PageIndex)
    {
        // インデックスの変更時に効果音を鳴らす
        if (m_CurrentIndex != a_PageIndex && m_IsPlayPageChangeSE) SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_PAGE_CHANGE);

        // Stored even when the sound is off or the index did not change.
        m_CurrentIndex = a_PageIndex;
    }

    private void OnDestroy()
    {
        // Drops the prefab reference when this object is destroyed.
        PointerPrefab = null;
    }
}
