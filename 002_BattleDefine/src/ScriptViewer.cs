using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using MiniJSON;

#if PRODUCTION_DEBUG_TOOL
public class ScriptViewer : MonoBehaviour
{
    [SerializeField]
    private string              FilePath;

    [SerializeField]
    private GameObject          FolderObject;
    [SerializeField]
    private GameObject          NodeObject;

    [SerializeField]
    private Transform           ListViewContentTransform;

	[SerializeField]
	private Transform			ListViewContentTransform2;

	public SQ_AdventureCtrl _SqAdvetureCtrl;

	private GameObject ScriptController;



	//管理系
	public enum MODE
	{
		NONE = 0,
		START_INIT,
		START_LOOP,

		VIEWER_INIT,
		VIEWER_LOOP,
	}

	[SerializeField]
	public MODE                                                 m_Mode                          = MODE.NONE;

	private bool                                                m_tIsAdvRunning                 = false;


	[SerializeField]
	private ButtonCtrl											FolderListSearchButton;
	[SerializeField]
	private ButtonCtrl											ListSearchButtonInFolder;
	[SerializeField]
	private Text												FolderSearchDetail;
	[SerializeField]
	private Text												SearchContentInFolder;

	[SerializeField]
	private ButtonCtrl											FolderListClearButton;
	[SerializeField]
	private ButtonCtrl											ClearListClearButtonInFolder;

	[SerializeField]
	private GameObject[]										ErrorObject                     = new GameObject[2] { null, null };
	[SerializeField]
	private GameObject[]										FolderScrollBase;
	[SerializeField]
	private GameObject[]										NodeScrollBase;

	[SerializeField]
	private DebugAdventureScrollCtrl							FolderAdventureScrollCtrl;
	[SerializeField]
	private DebugAdventureScrollCtrl							NodeAdventureScrollCtrl;

	private List<GameObject>									FolderWithinStoringList			= new List<GameObject>();
	private List<GameObject>									ForFolderStoringList			= new List<GameObject>();

	public struct ScrollbaseData
	{
		public string                                           Name;
		public string                                           path;
		public Action                                           CallbackProcess;
	}

	private List<ScrollbaseData>                                ListForFolderDataStoring        = new List<ScrollbaseData>();
	private List<ScrollbaseData>                                ListForNodeDataStoring          = new List<ScrollbaseData>();
	private List<ScrollbaseData>                                ListForMainDataStoring          = new List<ScrollbaseData>();


	private struct MainData
	{
		public string												Name;
		public string												First;
		public string												Exit;
	}
	private List<MainData>                                      _MainDatas                      = new List<MainData>();


	private void Start()
	{
		SVO.user_data.user_name = "プレイヤーネームＡＢ";
		SVO.on_view_chara.trust_level = 50;

		SVO.request_proposal = new RequestSlotVO();            //	仮対応。ストーリー分岐が出るリクエストデータ
		SVO.request_proposal.request_type_id = "rt00001";
		SVO.request_proposal.request_id	= "req00005";

		SA.m_SoundManagerCtrl.LoadCommonSoundAsync();

		StartCoroutine(OnStart());
	}

	//------------------------------------------------
	private void OnDestroy()
	{
		NodeObject = null;
	}

	//------------------------------------------------------------
	public void ModeChange(MODE mode)
	{
		m_Mode = mode;
	}

	private void Update()
	{
		switch (m_Mode)
		{
			case MODE.NONE:
				{
				}
				break;

			case MODE.START_INIT:
				{
				}
				break;

			case MODE.START_LOOP:
				{
					//-------------------------------------
					//-------------------------------------
					if ((null != _SqAdvetureCtrl) && (_SqAdvetureCtrl.IsFinish()))
					{
						if (_SqAdvetureCtrl != null)
						{
							Destroy(_SqAdvetureCtrl.gameObject);
							_SqAdvetureCtrl = null;
							SA.m_SQManager.Unload(SQManager.SQ.ADVENTURE);

							m_tIsAdvRunning = false;
						}
					}
				}
				break;
		}
	}


	//------------------------------------------------------------
	protected IEnumerator OnStart()
	{
		SVO.SetDefault();

		Debug.Log("user_name[" + SVO.user_data.user_name + "]");

		
		string tstrCharaId = "c00460";
		chara_mast_VO chara_mast = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(tstrCharaId);

		if (chara_mast != null)
		{
			Debug.Log("chara_name[" + chara_mast.chara_name + "]");
			Debug.Log("hp_default[" + chara_mast.hp_default + "]");
		} 
		else 
		{
			Debug.LogError(tstrCharaId + " のマスター読み込みに失敗しました");
		}		
		

		FolderSetup("Assets/ExternalResources/Adventure_ScriptData/");
		JsonFileLoading("Assets/Editor/DebugMenuSetting/ADVMainFolderSorting.json");

		// シナリオ内シーンスクロールリスト
		NodeAdventureScrollCtrl.ScrollDrawList = ListForNodeDataStoring;
		NodeAdventureScrollCtrl.InfinitescrollInit();

		SA.m_AssetBundleManager.mfUpdateAssetVersion();
		while (!SA.m_AssetBundleManager.mfIsStandby())
		{
			yield return null;
		}

		ModeChange(MODE.START_LOOP);
	}

	//------------------------------------------------------------
	//------------------------------------------------------------
	private void SetupScenarioFilesRecursive(string path)
	{
		// シナリオ関係
		DirectoryInfo directoryInfo = new DirectoryInfo(path);
		FileInfo[] files = directoryInfo.GetFiles("*.txt");

		for (int i = 0; i < files.Length; i++)
		{
			ScrollbaseData ScriptScrollData;
			ScriptScrollData.Name = Path.GetFileNameWithoutExtension(files[i].Name);
			ScriptScrollData.path = files[i].Name;
			ScriptScrollData.CallbackProcess = null;
			ListForNodeDataStoring.Add(ScriptScrollData);
		}

		ListSearchButtonInFolder.SetOnPointerClickCallback(()=> ListWithinSearch(ListForNodeDataStoring ,SearchContentInFolder, ErrorObject[1] , NodeAdventureScrollCtrl));
		ClearListClearButtonInFolder.SetOnPointerClickCallback(delegate ()
		{
			NodeAdventureScrollCtrl.ScrollDrawList = ListForNodeDataStoring;
			NodeAdventureScrollCtrl.InfinitescrollUpdate();
			ErrorObject[1].SetActive(false);
		});
		DirectoryInfo[] directories = directoryInfo.GetDirectories();

		for (int i = 0; i < directories.Length; i++)
		{
			SetupScenarioFilesRecursive(string.Format("{0}/{1}", path, directories[i].Name));
		}

		NodeAdventureScrollCtrl.ScrollDrawList = ListForNodeDataStoring;
		NodeAdventureScrollCtrl.InfinitescrollUpdate();
	}

	//------------------------------------------------------------
	//------------------------------------------------------------
	private void FolderSetup(string path)
	{
		string[] directories = Directory.GetDirectories(path, "*");
		ScrollbaseData ScrollbaseDatas;

		foreach (string PathData in directories)
		{
			ScrollbaseDatas.Name = Path.GetFileName(PathData);
			ScrollbaseDatas.path = PathData;
			if (ScrollbaseDatas.Name != "main")
			{
				ScrollbaseDatas.CallbackProcess = delegate ()
				{
					ListForNodeDataStoring.Clear();
					SetupScenarioFilesRecursive(PathData);
				};
			}
			else
			{
				ScrollbaseDatas.CallbackProcess = SortMainData;
			}
			ListForFolderDataStoring.Add(ScrollbaseDatas);
		}

		FolderListSearchButton.SetOnPointerClickCallback(() => ListWithinSearch(ListForFolderDataStoring , FolderSearchDetail , ErrorObject[0] , FolderAdventureScrollCtrl));
		FolderListClearButton.SetOnPointerClickCallback(delegate ()
		{
			FolderAdventureScrollCtrl.ScrollDrawList = ListForFolderDataStoring;
			FolderAdventureScrollCtrl.InfinitescrollUpdate();
			ErrorObject[0].SetActive(false);
		});

		FolderAdventureScrollCtrl.ScrollDrawList = ListForFolderDataStoring;
		FolderAdventureScrollCtrl.InfinitescrollInit();
}

	//------------------------------------------------------------
	//------------------------------------------------------------
	private void ListWithinSearch(List<ScrollbaseData> listForStoring,  Text searchContent, GameObject errorobject, DebugAdventureScrollCtrl adventureScrollCtrl)
	{
		if (searchContent.text.IsNullOrNullStringOrEmpty())
		{
			return;
		}

		Boolean errorFlag = false;
		List<ScrollbaseData> ScrollbaseDataList = new List<ScrollbaseData>();

		foreach (ScrollbaseData listData in listForStoring)
		{
			if (listData.Name.LastIndexOf(searchContent.text) > -1)
			{
				errorFlag = true;
				ScrollbaseDataList.Add(listData);
			}
		}
		if (!errorFlag)
		{
			errorobject.SetActive(true);
			foreach(RectTransform listContent in adventureScrollCtrl.infiniteScroll.m_ItemList)
			{
				listContent.gameObject.SetActive(false);
			}
		}
		else
		{
			errorobject.SetActive(false);
			adventureScrollCtrl.ScrollDrawList = ScrollbaseDataList;
			adventureScrollCtrl.InfinitescrollUpdate();
		}
	}

	//------------------------------------------------------------
	//------------------------------------------------------------

	private void JsonFileLoading(string path)
	{
		//------------------------------------------------------------
		//------------------------------------------------------------
		var JsonFile = File.ReadAllText(path);
		var JObject = (IDictionary)Json.Deserialize(JsonFile);
		var JArray = (IList)JObject["data"];
		foreach (IDictionary i in JArray)
		{
			MainData MainInfo;
			MainInfo.Name = (string)i["name"] + "部";
			MainInfo.First = (string)i["first"];
			MainInfo.Exit = (string)i["exit"];
			_MainDatas.Add(MainInfo);
		}

	}

	//------------------------------------------------------------
	//------------------------------------------------------------
	private void SortMainData()
	{
		if (ListForMainDataStoring.Count == 0)
		{
			foreach (var data in _MainDatas)
			{
				ScrollbaseData LoadOfJsonData;
				LoadOfJsonData.Name = data.Name;
				LoadOfJsonData.path = null;
				LoadOfJsonData.CallbackProcess = delegate ()
				{
					RegistrationToList("Assets/ExternalResources/Adventure_ScriptData/Main/", data.First, data.Exit);
				};
				ListForMainDataStoring.Add(LoadOfJsonData);
			}
		}
		FolderListSearchButton.SetOnPointerClickCallback(() => ListWithinSearch(ListForMainDataStoring , FolderSearchDetail , ErrorObject[0] , FolderAdventureScrollCtrl));
		FolderListClearButton.SetTitle("戻る");
		FolderListClearButton.SetOnPointerClickCallback(delegate ()
		{
			FolderListClearButton.SetTitle("クリア");
			FolderAdventureScrollCtrl.ScrollDrawList = ListForFolderDataStoring;
			FolderAdventureScrollCtrl.InfinitescrollUpdate();
			ErrorObject[0].SetActive(false);
			FolderListSearchButton.SetOnPointerClickCallback(() => ListWithinSearch(ListForFolderDataStoring , FolderSearchDetail , ErrorObject[0] , FolderAdventureScrollCtrl));
		});

		FolderAdventureScrollCtrl.ScrollDrawList = ListForMainDataStoring;
		FolderAdventureScrollCtrl.InfinitescrollUpdate();
	}
	
	//------------------------------------------------------------
	//------------------------------------------------------------
	private void RegistrationToList(string path, string first, string exit)
	{
		DirectoryInfo directoryInfo = new DirectoryInfo(path);
		FileInfo[] files = directoryInfo.GetFiles("*.txt");
		bool CheckFlag = false;

		ListForNodeDataStoring.Clear();

		foreach (FileInfo file in files)
		{
			if (Path.GetFileNameWithoutExtension(file.Name) == first || CheckFlag)
			{
				CheckFlag = true;
				ScrollbaseData ScriptScrollData;
				ScriptScrollData.Name = Path.GetFileNameWithoutExtension(file.Name);
				ScriptScrollData.path = file.Name;
				ScriptScrollData.CallbackProcess = null;
				ListForNodeDataStoring.Add(ScriptScrollData);
				if (Path.GetFileNameWithoutExtension(file.Name) == exit)
				{
					CheckFlag = false;
					break;
				}
			}
		}

		ListSearchButtonInFolder.SetOnPointerClickCallback(() => ListWithinSearch(ListForNodeDataStoring , SearchContentInFolder , ErrorObject[1] , NodeAdventureScrollCtrl));
		ClearListClearButtonInFolder.SetOnPointerClickCallback(delegate ()
		{
			NodeAdventureScrollCtrl.ScrollDrawList = ListForNodeDataStoring;
			NodeAdventureScrollCtrl.InfinitescrollUpdate();
			ErrorObject[1].SetActive(false);
		});
		DirectoryInfo[] directories = directoryInfo.GetDirectories();

		for (int i = 0; i < directories.Length; i++)
		{
			SetupScenarioFilesRecursive(string.Format("{0}/{1}", path, directories[i].Name));
		}

		NodeAdventureScrollCtrl.ScrollDrawList = ListForNodeDataStoring;
		NodeAdventureScrollCtrl.InfinitescrollUpdate();

	}

	//------------------------------
	//------------------------------
	public void OnClickScriptStartButton(string sScenarioName)
	{
		OnClickScriptStartButtonEx(sScenarioName, false);
	}

	//------------------------------
	//------------------------------
	public void OnClickScriptStartButtonEx(string sScenarioName, bool tIsCinemaCloseStart)
	{
		if (true == m_tIsAdvRunning)
		{
			return;
		}
		m_tIsAdvRunning = true;


		if (_SqAdvetureCtrl != null)
		{
			Destroy(_SqAdvetureCtrl.gameObject);
			_SqAdvetureCtrl = null;
		}

		SVO._AdventureScriptParsed = null;
		SVO._AdventureIsReady = true;
		SVO._AdventureCharaID = string.Empty;
		SVO._AdventureScenarioID = sScenarioName;
		SVO._AdventureCallCsRead = false;	
		//--------------------------------
		//--------------------------------
		SA.m_SQManager.LoadAsyncAdditive(SQManager.SQ.ADVENTURE, () => 
		{
			_SqAdvetureCtrl = SQ_AdventureCtrl.Instance;

			if (_SqAdvetureCtrl != null)
			{
				_SqAdvetureCtrl.Run(tIsCinemaCloseStart, false, false);
			}
		});
	}
}
#endif // PRODUCTION_DEBUG_TOOL
