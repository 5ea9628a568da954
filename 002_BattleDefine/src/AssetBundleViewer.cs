/*
 * Test screen for asset-bundle loading. Its buttons run a version check and update, load a prefab
 * and instantiate it for its AdventureUI, and load and unload test bundles. Start wires only the
 * first two buttons, to the version test and to OnClickTest03. The other handlers are public and
 * are not wired here.
 */
using UnityEngine;
using UnityEngine.UI;

public class AssetBundleViewer : MonoBehaviour 
{
	[SerializeField]
	public Text m_LogText;

	[SerializeField]
	public Transform m_ListViewContent;

	[SerializeField]
	public ButtonCtrl[] m_Buttons;

	protected AdventureUI m_AdventureUI;

	// Use this for initialization
	void Start () 
	{
		// m_Buttons needs at least two entries; index 0 gets the version test and index 1 gets the
		// prefab load.
		m_Buttons[0].SetOnPointerClickCallback(OnClickScriptAssetBundleManagerTest);
		m_Buttons[1].SetOnPointerClickCallback(OnClickTest03);
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void OnClickScriptAssetBundleManagerTest()
	{
		// The update is run only when the manager's check returns true.
		if( SA.m_AssetBundleManager.mfCheckUpdateAssetVersion() == true )
		{
			SA.m_AssetBundleManager.mfUpdateAssetVersion();
		}
	}

	public void OnClickTest01()
	{
		SA.m_AssetBundleManager.mfAssetLoadAny<TextAsset>("chara/motion_image.bytes", "Assets/Resources/AssetBundle/chara/motion_image/c00830psb.bytes", cbfAssetBundlePsb );
		SA.m_AssetBundleManager.mfAssetbundleLoad("battle/chapter_area_background_image.bytes", cbfAssetBundleBody );
	}

	public void OnClickTest02()
	{
		LocalFileManager.mfAssetLoadAny<GameObject>("Assets/ExternalResources/Adventure_Prefab/AdventureUI.prefab", (gobj) => {
			GameObject go = Instantiate(gobj) as GameObject;
			m_AdventureUI = go.GetComponent<AdventureUI>();
		});
	}

	public void OnClickTest03()
	{
		// The call takes a bundle name plus the asset path inside it. The callback instantiates
		// the loaded prefab and keeps its AdventureUI component in m_AdventureUI.
		SA.m_AssetBundleManager.mfAssetLoadAny<GameObject>("Adventure_Prefab/AdventureUI.bytes", "Assets/ExternalResources/Adventure_Prefab/AdventureUI.prefab", (gobj) => {
			GameObject go = Instantiate(gobj) as GameObject;
			m_AdventureUI = go.GetComponent<AdventureUI>();
		});
	}

	public void cbfAssetBundlePsb( TextAsset sPsbData )
	{
		if( null != sPsbData )
		{
		}
	}

	public void cbfAssetBundleBody( AssetBundle aAssetBundle )
	{
		if( null != aAssetBundle )
		{
			// The bundle's cache entry is unloaded as soon as the bundle has loaded successfully.
			SA.m_AssetBundleManager.mfCacheUnLoad("battle/chapter_area_background_image.bytes" );
		}
	}
}
