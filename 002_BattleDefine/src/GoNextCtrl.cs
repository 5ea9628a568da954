/*
 * Turns open and close requests into cursor visibility on the next Update. Each request clears the
 * opposite flag, so when both are called in one frame the last call wins.
 */
using UnityEngine;

/// <summary>
/// 「次へ」カーソル
/// 表示・消去の依頼を受けて、次のUpdateで表示を切り替える
/// </summary>
public class GoNextCtrl : MonoBehaviour
{
	/// <summary>表示するカーソル</summary>
	[SerializeField]
	private GameObject _Cursor = null;

	private bool _OpenRq = false;
	private bool _CloseRq = false;

	//----------------------------------
	// 表示依頼
	public void mfOpenRq()
	{
		_OpenRq = true;
		_CloseRq = false;
	}

	//----------------------------------
	// 消去依頼
	public void mfCloseRq()
	{
		_CloseRq = true;
		_OpenRq = false;
	}

	void Update()
	{
		if (_OpenRq)
		{
			_Cursor.SetActive(true);
			_OpenRq = false;
		}
		if (_CloseRq)
		{
			_Cursor.SetActive(false);
			_CloseRq = false;
		}
	}
}
