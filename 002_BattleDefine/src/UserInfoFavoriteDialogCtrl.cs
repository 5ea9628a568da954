/*
 * Opens and closes a dialog through its Animator. OpenRq and CloseRq only set flags, and Update
 * fires the Open or Close trigger once the animator rests in CloseLoop or OpenLoop, so a request
 * made mid-animation waits instead of being lost. SetDialog chooses between two layouts by type.
 */
using UnityEngine;

public class UserInfoFavoriteDialogCtrl : BaseDialogCtrl
{
	public const int TYPE_CONFORM_SET = 0;

	public const int TYPE_ALREADY_SET = 1;

	[SerializeField]
	private CharacterFavoriteDialogCtrl m_CharacterFavoriteDialogCtrl;

	private Animator m_Animator;

	private bool m_OpenRq;

	private bool m_CloseRq;

	public CharacterFavoriteDialogCtrl characterFavoriteDialogCtrl
	{
		get
		{
			return this.m_CharacterFavoriteDialogCtrl;
		}
	}

	protected override void Awake()
	{
		this.m_Animator = base.GetComponent<Animator>();
		base.Awake();
	}

	private void Update()
	{
		// Each flag is cleared only after its trigger fires, so a request stays pending across
		// frames until the animator settles.
		if (this.m_OpenRq && this.IsClose())
		{
			this.Open();
			this.m_OpenRq = false;
		}
		if (this.m_CloseRq && this.IsOpen())
		{
			this.Close();
			this.m_CloseRq = false;
		}
	}

	public void OpenRq(bool isPlayOpenSE = true)
	{
		if (isPlayOpenSE)
		{
			SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
		}
		this.m_OpenRq = true;
		this.m_CloseRq = false;
	}

	public bool IsOpen()
	{
		return !this.m_Animator.IsInTransition(0) && this.m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop");
	}

	public void Open()
	{
		// The object is activated first so the animator can play the Open trigger.
		base.gameObject.SetActive(true);
		this.m_Animator.SetTrigger("Open");
	}

	public void CloseRq()
	{
		// Closing an already closed dialog does nothing and leaves the back key callback stack
		// untouched.
		if (this.IsClose())
		{
			return;
		}
		SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();
		this.m_OpenRq = false;
		this.m_CloseRq = true;
	}

	public bool IsClose()
	{
		return !this.m_Animator.IsInTransition(0) && this.m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop");
	}

	public void Close()
	{
		this.m_Animator.SetTrigger("Close");
	}

	public void SetDialog(int type)
	{
		// Type 0 (TYPE_CONFORM_SET) uses the medium size and shows the character favorite panel.
		// Type 1 (TYPE_ALREADY_SET) uses the small size and hides it. Any other value changes
		// nothing.
		if (type == 0)
		{
			this.m_AutoResizer.Resize(DialogAutoResizer.ResizeType.M);
			this.m_CharacterFavoriteDialogCtrl.gameObject.SetActive(true);
		}
		else if (type == 1)
		{
			this.m_AutoResizer.Resize(DialogAutoResizer.ResizeType.S);
			this.m_CharacterFavoriteDialogCtrl.gameObject.SetActive(false);
		}
	}
}
