/*
 * Measures frame rate and memory every frame while its object is active, and cycles its display
 * mode from one toggle. Update tracks generation-0 garbage collections, current and peak Unity and
 * managed allocation, allocation growth per 0.3 s, and frame counts over 1 s and 10 s windows.
 * OpenCloseRq moves through NON, FPS and FPS_AND_MEM; it shows the object for the last two modes
 * and hides it for NON.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// FPS・メモリ表示コントロール
/// </summary>
public class FPSMemoryCtrl : MonoBehaviour {

	private enum MODE
	{
		NON			= 0,
		FPS			= 1,	//	FPSのみ表示
		FPS_AND_MEM	= 2,	//	FPSとメモリ表示
	};
	
	[SerializeField] private FPSMemoryCtrl.MODE		m_Mode;

	private float		lastCollect;
	private float		lastCollectNum = 0;
	private float		delta = 0;
	private float		lastDeltaTime = 0.0f;
	private float		minDeltaTime = 0.0f;
	private int			minFrameCount = 0;
	private int			minAveFrameCount = 0;
	private float		secDeltaTime = 0.0f;
	private int			secFrameCount = 0;
	private int			secAveFrameCount = 0;
	private int			allocRate = 0;
	private int			lastAllocMemory = 0;
	/// <summary>
	/// Starts far in the past so that the first Update takes an allocation sample at once.
	/// </summary>
	private float		lastAllocSet = -9999;
	private int			allocUnityMem;
	private int			allocMonoMem;
	private int			collectAlloc;
	private int			peakUnityAlloc;
	private int			peakMonoAlloc;
	private string		m_alltext;
	private GUIStyle	m_GUIStyle;
	private GUIStyleState
						m_GUIStyleState;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		SA.m_FPSMemoryCtrl = this;	// コールバック用

		// Starts hidden in mode NON, so the first toggle shows FPS.
		CloseRq();

		// GUIStyle
		m_GUIStyle = new GUIStyle();
		m_GUIStyle.alignment = TextAnchor.UpperLeft;
		
		// GUIStyleState
		m_GUIStyleState = new GUIStyleState();
		m_GUIStyleState.textColor = Color.white;
		m_GUIStyleState.background = Texture2D.whiteTexture;
	}

	private void Update() {
		
		if( this.gameObject.activeSelf == false )
		{
			return;
		}
		
		int collectNum = GC.CollectionCount(0);
		// Runs once per new collection. delta holds the seconds since the previous collection, and
		// collectAlloc the Unity allocation read on the frame before.
		if (lastCollectNum != collectNum ) {
			lastCollectNum = collectNum;
			delta = Time.realtimeSinceStartup - lastCollect;
			lastCollect = Time.realtimeSinceStartup;
			lastDeltaTime = Time.unscaledDeltaTime;
			collectAlloc = allocUnityMem;
		}
		
		// Unityが確保しているメモリ量
		allocUnityMem = (int)UnityEngine.Profiling.Profiler.GetTotalAllocatedMemory();
		allocMonoMem = (int)GC.GetTotalMemory(false);
		peakUnityAlloc = (allocUnityMem > peakUnityAlloc) ? allocUnityMem : peakUnityAlloc;
		peakMonoAlloc = (allocMonoMem > peakMonoAlloc) ? allocMonoMem : peakMonoAlloc;
		// Samples at most every 0.3 s. Growth of 2,000,000 bytes sets allocRate to that value, and
		// a drop leaves the last rate in place.
		if( Time.realtimeSinceStartup - lastAllocSet > 0.3f ) {
			int diffMem = allocUnityMem - lastAllocMemory;
			lastAllocMemory = allocUnityMem;
			lastAllocSet = Time.realtimeSinceStartup;
			if( diffMem >= 0 ) {
				allocRate = diffMem;
			}
		}
		
		secDeltaTime += Time.unscaledDeltaTime;
		secFrameCount++;
		
		// secAveFrameCount becomes the frames seen in the window that reached one second; 60
		// frames in 1.0 s gives 60.
		if (secDeltaTime >= 1.0f) {
			secAveFrameCount = secFrameCount;
			secFrameCount = 0;
			secDeltaTime = 0.0f;
		}
		
		minDeltaTime += Time.unscaledDeltaTime;
		minFrameCount++;
		
		// Same count over ten seconds, so a steady 60 FPS gives about 600.
		if (minDeltaTime >= 10.0f ) {
			minAveFrameCount = minFrameCount;
			minFrameCount = 0;
			minDeltaTime = 0.0f;
		}
	}
	
	/// <summary>
	/// Opens the close rq.
	/// </summary>
	public void OpenCloseRq()
	{
		// Cycles NON to FPS to FPS_AND_MEM and back to NON, hiding the object only on the last
		// step.
		switch( m_Mode )
		{
		case MODE.NON:
			m_Mode = MODE.FPS;
			//表示
			this.gameObject.SetActive( true );
			break;
		case MODE.FPS:
			m_Mode = MODE.FPS_AND_MEM;
			//表示
			this.gameObject.SetActive( true );
			break;

		case MODE.FPS_AND_MEM:
			m_Mode = MODE.NON;
			//非表示
			this.gameObject.SetActive( false );
			break;
		}
	}

	/// <summary>
	/// Closes the rq.
	/// </summary>
	public void CloseRq()
	{
		m_Mode = MODE.NON;
		this.gameObject.SetActive( false );
	}
}
