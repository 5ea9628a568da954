/*
 * Plays a movie file from the local Movies folder on a plane in front of the main camera, using a
 * CriManaMovieController. Init must run before Play: it reconfigures Camera.main, builds a
 * zero-scaled plane, prepares the player and sets m_IsInit, which gates Update. Update moves
 * SequenceValue from Init to Running once a frame is available, sizing the plane on the way, and
 * on to End when playback finishes. A tap on the plane opens a skip dialog, and Play mutes BGM
 * until OnDestroy restores it.
 */
using UnityEngine;

public class MoviePlayerCtrl : MonoBehaviour
{
	private GameObject MoviePlane;
	private CriManaMovieController MovieCtrl;
	private Camera CameraObj;
	private CriFsBinder Binder;

	private int MovieWidth;
	private int MovieHeight;
	private bool SkippableFlg;

	private float BgmVolumeBackup;
	private float m_MovieSoundVolume;


	/// <summary>
	/// IsStarted compares these values with &gt;=, so the declared order Init, Running, Pause, End
	/// matters.
	/// </summary>
	private enum Sequence{ Init, Running, Pause, End, }
	[SerializeField]
	private Sequence SequenceValue;
	private bool m_WaitRetry;
	private string m_ErrorDetail;
	private bool m_IsInit;
	private bool m_IsPlayed;

	private BaseDebug m_BaseDebug = new BaseDebug();

	void Awake()
	{
		m_IsInit = false;
		m_IsPlayed = false;

		// バインダ
		Binder = new CriFsBinder();
	}

	void OnDestroy()
	{
		if (MovieCtrl!=null)
		{
			Destroy (MovieCtrl);
			MovieCtrl = null;

			Binder = null;
		}
		if (MoviePlane!=null)
		{
			Destroy (MoviePlane);
			MoviePlane = null;
		}

		// バックアップしていたBGM音量に戻す.
		if(m_IsPlayed)
		{
			SA.m_SoundManagerCtrl.SetMainVolume(Adx2Const.CATEGORY.BGM, BgmVolumeBackup);
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}
	}

	void Update()
	{
		// Before Init runs, MovieCtrl is null, so every branch below would fail.
		if(!m_IsInit) { return; }

		switch( SequenceValue )
		{
		case Sequence.Init:

			// 最初のフレームが用意されたら…
			if (MovieCtrl.player.isFrameAvailable)
			{
				FixAspect();
				SequenceValue = Sequence.Running;
			}
			break;

		case Sequence.Running:

			// 再生が終了したら終了状態へ.
			if ( MovieCtrl.player.status == CriMana.Player.Status.PlayEnd ) {
				SequenceValue = Sequence.End;
			}
			break;

		case Sequence.End:
			break;
		}
		
		// Touch is checked every frame after the sequence step. A raycast hit only counts if the
		// collider's parent name contains "MoviePlayer", and the plane built in Init is a child of
		// this object.
		if( Input.touchCount == 0 ) { return; }
		if( Input.GetTouch(0).phase == TouchPhase.Began ) {
			RaycastHit hit;
			if( Physics.Raycast( Camera.main.ScreenPointToRay( Input.GetTouch( 0 ).position ), out hit ) ) {
				if( hit.collider.transform.parent.name.Contains( "MoviePlayer" ) ){
					ShowSkipDialog();
				}
			}
		}
	}

	public bool IsExistMovieFile(string fileName)
	{
		string path = LocalFileManager.getFilePath(System.IO.Path.Combine ("Movies", fileName));
		return System.IO.File.Exists(path);
	}

	public void Init(string fileName, int movieWidth = -1, int movieHeight = -1, bool skippableFlg = false)
	{
		// ムービー設定.
		MovieWidth = movieWidth;
		MovieHeight = movieHeight;
		SkippableFlg = skippableFlg;

		// カメラ作成.
		CameraObj = Camera.main;
		CameraObj.orthographic = true;
		// An orthographic size of 5 gives a view 10 units high, which matches Unity's built-in
		// plane at scale 1.
		CameraObj.orthographicSize = 5;

		CameraObj.clearFlags = CameraClearFlags.SolidColor;
		CameraObj.backgroundColor = Color.black;

		// プレーン作成.
		MoviePlane = GameObject.CreatePrimitive(PrimitiveType.Plane);
		MoviePlane.transform.parent = transform;
		MoviePlane.layer = LayerMask.NameToLayer("UI");
		MoviePlane.GetComponent<MeshRenderer>().material.color = Color.black;
		MoviePlane.gameObject.transform.position = new Vector3(CameraObj.transform.position.x, CameraObj.transform.position.y,
			0 );
		// Rotating 270 degrees about X turns the plane's face toward -Z. The zero scale keeps the
		// plane hidden until FixAspect sizes it.
		MoviePlane.gameObject.transform.Rotate( 270, 0, 0 );
		MoviePlane.gameObject.transform.localScale = Vector3.zero;

		// ムービーコントローラ作成して、再生設定する.
		MovieCtrl = MoviePlane.AddComponent<CriManaMovieController>();
		string path = LocalFileManager.getFilePath(System.IO.Path.Combine ("Movies", fileName));
		MovieCtrl.player.SetFile( Binder, path );
		MovieCtrl.player.CreateRendererResource(MovieWidth, MovieHeight, false);
		MovieCtrl.player.Prepare();

		//ムービーを再生する時は常にユーザーセッティングの値を使うように
		m_MovieSoundVolume = PlayerPrefs.GetFloat(OutGameConst.settingSoundPrefsKeys[0], OutGameConst.settingSoundDefaultValues[0]);
		// The volume comes from the first sound-setting key in PlayerPrefs, falling back to that
		// key's default when it is unset.
		MovieCtrl.player.SetVolume(m_MovieSoundVolume);
		m_BaseDebug.Log("ムービー音量 : " + m_MovieSoundVolume);

		// Keeps the screen awake during playback; OnDestroy restores the system setting only if
		// Play ran.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		m_IsInit = true;
	}

	private void Skip()
	{
		// Skipping only changes the sequence; the player is left paused and callers are expected
		// to react to IsEnd. A movie that cannot be skipped plays on.
		if( SkippableFlg && SequenceValue != Sequence.End )
		{
			SequenceValue = Sequence.End;
		}
		else if( SequenceValue == Sequence.Pause )
		{
			MovieCtrl.Pause(false);
			SequenceValue = Sequence.Running;
		}
	}
	
	// 再生開始.
	public void Play()
	{
		// The BGM volume is saved below before it is muted, so OnDestroy can restore it;
		// m_IsPlayed gates that restore.
		MovieCtrl.Play();

		// 現在のBGM音量を退避.
		BgmVolumeBackup = SA.m_SoundManagerCtrl.GetMainVolume(Adx2Const.CATEGORY.BGM);
		// BGM音量を変更.
		SA.m_SoundManagerCtrl.SetMainVolume(Adx2Const.CATEGORY.BGM, 0.0f);

		m_IsPlayed = true;
	}

	public void Stop()
	{
		MovieCtrl.Stop();
	}

	public void ShowSkipDialog(){
		// The dialog only opens for a running movie with no common dialog already open, so
		// repeated taps while paused are ignored.
		if( SequenceValue != Sequence.Running ) {
			return;
		}
		if( !SA.m_CommonDialogCtrl.IsClose() ){
			return;
		}
		SequenceValue = Sequence.Pause;

		SA.m_CommonDialogCtrl.OpenRq(01, string.Empty, text_mast_Proxy.Get_string("MOVIE_PLAY_SKIP_MESSAGE"), true, text_mast_Proxy.Get_string("TEXT_CLOSE"), () =>
			{
				// 右側の選択肢を選択したとき
				SA.m_CommonDialogCtrl.CloseRq();
				SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_SELECT);
				MovieCtrl.Pause(false);
				SequenceValue = Sequence.Running;
			}, false, string.Empty, null, true, text_mast_Proxy.Get_string("MOVIE_PLAY_SKIP_BUTTON_TEXT"), () =>
			{
				// 左側の選択肢を選択したとき
				SA.m_CommonDialogCtrl.CloseRq();
				SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_SELECT);
				Skip();
			}, false, true, AnimatorUpdateMode.Normal, null);

		SA.m_CommonDialogCtrl.SetLeftButtonImage(CommonDialogCtrl.BUTTON_TYPE_WHITE);
		// The player is paused after the dialog request. The right button resumes playback, and
		// the left button calls Skip.
		MovieCtrl.Pause(true);
	}

	public bool IsStarted()
	{
		if( SequenceValue >= Sequence.Running ) {
			return true;
		}
		return false;
	}

	public bool IsEnd()
	{
		if( SequenceValue == Sequence.End ) {
			return true;
		}
		return false;
	}

	private void FixAspect(){
		// If either dimension is -1 (the Init default), the plane keeps the zero scale it was
		// given in Init.
		if( MovieHeight == -1 || MovieWidth == -1 ) { return; }
		float scale = (float)Screen.width / Screen.height;
		float baseScale = (float)MovieWidth / MovieHeight;
		// Example: a 1280x720 movie has baseScale 1.78. On a 1024x768 screen, scale is 1.33, so
		// the plane becomes (1.78, 1, 1) × 0.75 = (1.33, 0.75, 0.75) to fit the narrower width.
		if( scale < baseScale ) {
			MoviePlane.gameObject.transform.localScale = new Vector3((float)MovieWidth / MovieHeight, 1, 1) * (scale/baseScale);
		}else {
			MoviePlane.gameObject.transform.localScale = new Vector3((float)MovieWidth / MovieHeight, 1, 1);
		}
	}
}
