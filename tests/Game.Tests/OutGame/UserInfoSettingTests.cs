using System;
using System.IO;
using BattleDefineStart;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class UserInfoSettingTests
	{
		[Fact]
		public void TheUserInfoPageReadsTheRecordAnswerIntoItsRecordWindow()
		{
			Start();
			SVO.m_TargetUserId = SVO.user_data.user_id;
			SQ_UserInfoPageCtrl page = new GameObject("SQ_UserInfoPageCtrl", typeof(RectTransform)).AddComponent<SQ_UserInfoPageCtrl>();
			Engine.RunFrame();
			// The record step, as the record button starts it (the profile itself needs the character masters).
			page.ModeChange(SQ_UserInfoPageCtrl.MODE.RECORD_API_INIT);
			Engine.RunFrame();
			ServerAnswer.Send(MemberProxy.m_Record, "{\"play_days\":12,\"gift_cnt\":3}");
			Engine.RunFrame();

			Assert.Equal("12", GameObject.Find("m_PlayDays").GetComponent<Text>().text);
			Assert.Equal("3", GameObject.Find("m_GiftCnt").GetComponent<Text>().text);
			Finish();
		}

		[Fact]
		public void TheSettingsDownloadButtonLeadsToSQ_DataLoad()
		{
			Start();
			SA.m_SQManager.LoadAsync(SQManager.SQ.SETTING);
			RunUntil(() => Launcher.ActiveScene == "SQ_Setting");
			Engine.RunFrames(3);
			Assert.True(Launcher.Tap("m_DownloadButton"));

			RunUntil(() => Launcher.ActiveScene == "SQ_DataLoad");
			Assert.Equal("SQ_DataLoad", Launcher.ActiveScene);
			Assert.Equal(SQManager.SQ.SETTING, SA.m_SQManager.PreviousSQ);
			Finish();
		}

		/// <summary>
		/// The start, with a copy of the shipped data folder and an empty text master where the game reads it before its first download.
		/// </summary>
		static void Start()
		{
			string data = ServerAnswer.CopyOfStartData();
			string bundle = Path.Combine(data, "StreamingAssets/Android/Tutorial/Archive/excelmaster/text_mast_vos");
			Directory.CreateDirectory(Path.Combine(bundle, "Assets/ExternalResources/ExcelMaster"));
			File.WriteAllText(bundle + ".bytes", "");
			File.WriteAllText(Path.Combine(bundle, "Assets/ExternalResources/ExcelMaster/text_mast_VOs.asset"), "{\"elements\":[]}");
			Launcher.Setup(data);
			Engine.RunFrame();
			text_mast_Proxy.mfLoadAsync();
			RunUntil(text_mast_Proxy.mfIsLoadFinish);
		}

		/// <summary>
		/// The start's resident objects go, so that the next test's start is the only one.
		/// </summary>
		static void Finish()
		{
			UnityEngine.Object.Destroy(SA.m_SQManager.transform.parent.gameObject);
			Engine.RunFrame();
		}

		static void RunUntil(Func<bool> done)
		{
			for (int i = 0; i < 600 && !done(); i++)
				Engine.RunFrame();
		}
	}
}
