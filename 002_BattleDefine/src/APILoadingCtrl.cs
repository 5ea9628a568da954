/*
 * Shows a loading overlay for API calls by fading a canvas group in and out, with one randomly
 * picked character shown each time it opens from fully closed. Awake hides the object, registers
 * it with SA and picks the first character; other code then drives it through OpenRq and CloseRq
 * and polls IsOpen and IsClose.
 */
using UnityEngine;

public class APILoadingCtrl : MonoBehaviour
{
	#region SerializeArea
	[SerializeField]
	private CanvasGroupTweenAlpha m_CanvasGroupAlpha = null;
	[SerializeField]
	private GameObject[] m_ObjectLoadCharas = null;
	#pragma warning disable 0414
	[SerializeField]
	private RectTransform m_Gradation = null;
	#pragma warning restore 0414 
	#endregion

	#region FunctionArea
	private void Awake()
	{
		this.gameObject.SetActive(false);
		SA.m_APILoadingCtrl = this;

        InitCharas();
	}

	private void Start () {

	}

    private void InitCharas()
    {
        for (int i = 0; i < m_ObjectLoadCharas.Length; ++i)
        {
            m_ObjectLoadCharas[i].SetActive(false);
        }

        // Random.Range with int bounds excludes the upper bound, so the index is 0..Length-1; the
        // array must hold at least one object.
        int index = Random.Range(0, m_ObjectLoadCharas.Length);
        m_ObjectLoadCharas[index].SetActive(true);
    }

    public void OpenRq()
	{
        // The character is re-picked only when fully closed, so a repeated open request during a
        // fade keeps the current picture.
        if( IsClose() )
        {
            InitCharas();
        }

        m_CanvasGroupAlpha.OpenRq();
    }

	public void CloseRq()
	{
        m_CanvasGroupAlpha.CloseRq();
	}

	public bool IsOpen()
	{
		return m_CanvasGroupAlpha.IsOpen ();
	}

	public bool IsClose()
	{
		return m_CanvasGroupAlpha.IsClose ();
	}

	/// <summary>
	/// システム的に処理中であるか？
	/// </summary>
	public bool IsProcessing()
	{
		// Active in the hierarchy counts as processing, because this overlay has no separate busy
		// state.
		if ( this.gameObject.activeInHierarchy == false ) { return false; }
		return true; // APILoadingは「処理中」という概念が無い
	}
	#endregion
}
