/*
 * Debug panel for choosing an adventure scenario. Awake registers the instance on SA and hides it,
 * and OpenRq shows it again at a fixed size. OnLoadScenarioButton turns the file names from the
 * asset bundle manager into one cloned button each. Pressing a button stores that name, minus
 * ".txt", in SVO._AdventureScenarioID and shows it in the label.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ADVDebugMenuCtrl : MonoBehaviour {

    [SerializeField]
    private Button m_ScenarioSelectButton;

    [SerializeField]
    private Text m_ScenarioIdText;

    /// <summary>
    /// Starts empty and is filled once by OnLoadScenarioButton; a non-empty list is what stops the
    /// buttons from being cloned a second time.
    /// </summary>
    private List<string> m_ScenarioList = new List<string>();


    //===============Unity組み込み関数==============

    void Awake()
    {
        SA.m_ADVDebugMenuCtrl = this;
        CloseRq();
    }

    /// <summary>
    /// 開閉ボタン押されたとき
    /// </summary>
    public void OnClickOpenClose()
    {
        RectTransform rt = this.GetComponent<RectTransform>();
        // A non-negative x counts as open. Closing moves the panel left by its width minus 100, so
        // a 700-wide panel goes to x = -600 and 100 units stay visible as a handle.
        if (rt.anchoredPosition.x >= 0)
        {
            rt.anchoredPosition = new Vector3(-(rt.sizeDelta.x-100), 0 , 0);
        }
        else
        {
            rt.anchoredPosition = new Vector3(0, 0, 0);
        }
    }


    /// <summary>
    /// この機能が利用可能な場合、表示リクエスト
    /// </summary>
    public void OpenRq()
    {
        this.GetComponent<RectTransform>().sizeDelta = new Vector2(700, 600);
        this.gameObject.SetActive(true);
    }

    public void CloseRq()
    {
        this.gameObject.SetActive(false);
    }

    public void OnClickX()
    {
        CloseRq();
    }

    /// <summary>
    /// シナリオ取得ボタン
    /// </summary>
    public void OnLoadScenarioButton()
    {
        if(m_ScenarioList.Count>0)
        {
            return;
        }
        // The names returned for "adventure_scriptdata" with the ".txt" filter each become one
        // button below.
        m_ScenarioList = SA.m_AssetBundleManager.GetAssetFileNameList("adventure_scriptdata", string.Empty, ".txt");

        for(int i = 0 ; i< m_ScenarioList.Count ; i++)
        {
            //一行ボタンを生成
            GameObject buttonObj = GameObject.Instantiate(m_ScenarioSelectButton.gameObject) as GameObject;
            buttonObj.transform.SetParent(m_ScenarioSelectButton.transform.parent, false);
            buttonObj.name = m_ScenarioList[i];
            buttonObj.GetComponentInChildren<Text>().text = m_ScenarioList[i];

            //メンバディレゲートで受け渡し
            string delegateData = m_ScenarioList[i].Replace(".txt", string.Empty); //ファイル名加工
            buttonObj.GetComponentInChildren<Button>().onClick.AddListener( () => OnClickContent(delegateData) );
        }
    }

    /// <summary>
    /// シナリオを選択
    /// </summary>
    /// <param name="a_scenarioId"></param>
    public void OnClickContent(string a_scenarioId)
    {
        SVO._AdventureScenarioID = a_scenarioId;
        m_ScenarioIdText.text = a_scenarioId;
    }

    /// <summary>
    /// シナリオ試聴ボタン
    /// </summary>
    public void OnPlayScenarioButton()
    {
    }

    private IEnumerator CoroutineAdvIn()
    {

        // Polls once per frame until the adventure controller reports that loading is finished,
        // and only then starts it.
        while (!SQ_AdventureCtrl.Instance.IsLoadFinish())
        {
            yield return null;
        }
        SQ_AdventureCtrl.Instance.StartAdv(true);
    }
}
