using System.IO;
using System.Linq;
using BattleDefineStart;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class DataLoadTests
	{
		[Fact]
		public void ANewUserPastTheFirstBattleReachesTheZipDownloadWhoseListEndsInTheNetworkErrorDialog()
		{
			string data = ScreenRun.Start();
			// What the app ships itself: the loading screen's picture book (one story of one page) and the texts of the
			// asset server's network error.
			ServerAnswer.InternalMaster(data, "load_main_mast_VOs", """[{"id":"s1","title":"First","character":"Kiyo","img":"load/s1.png"}]""");
			ServerAnswer.InternalMaster(data, "load_scenario_mast_VOs", """[{"id":"s1","no":1,"text":"Once upon a time"}]""");
			ServerAnswer.InternalMaster(data, "app_error_text_mast_VOs", """[{"id":"errors.assetbundle.network","discrimination_code":"A01","text_ja":"No connection"}]""");
			ServerAnswer.InternalMaster(data, "internal_text_mast_VOs", """[{"id":"ERROR_MESSAGE_FORMAT","text_ja":"{0} ({1})"},{"id":"TEXT_RETRY","text_ja":"Retry"}]""");
			ExcelMasterUtil.mfLoadInternalAll();
			// The player SQ_GameStart has read: the battle tutorial at its 26th step, so SQ_GameStart loads SQ_DataLoad.
			MemberProxy.GetUserData();
			ServerAnswer.Send(MemberProxy.m_GetUserData, """{"user":{"user_id":1,"tutorial_progress":{"8001":26}}}""");

			ScreenRun.KeepLog();
			Text message = null;
			SA.m_SQManager.LoadAsync(SQManager.SQ.DATA_LOAD);
			// Before the first battle's end the screen records step 27, then opens its bar and picture book and asks the
			// asset server for the zip list; that server is not reached (https), and the error dialog offers a retry.
			ScreenRun.RunUntil(() => MemberProxy.m_TutorialProgress.m_call);
			ServerAnswer.Send(MemberProxy.m_TutorialProgress, "{}");
			ScreenRun.RunUntil(() => (message = SA.m_CommonDialogCtrl.GetComponentsInChildren<Text>().FirstOrDefault(t => t.text.Contains("No connection"))) != null);
			string error = ScreenRun.Errors();

			Assert.Equal(27, SVO.user_data.tutorial_progress[8001]);
			Assert.True(message != null, "no network error dialog; errors:\n" + error);
			Assert.Equal("No connection (A01)", message.text);
			Assert.Contains(SA.m_CommonDialogCtrl.GetComponentsInChildren<Text>(), t => t.text == "Retry");
			Assert.True(error.Length == 0, error);

			ScreenRun.Finish(data);
		}

		[Fact]
		public void OnlyChangedOrNewZipsAreDownloadedAndAFinishedOneIsKeptForAResume()
		{
			ServerAnswer.Setup();
			string jsons = LocalFileManager.getFilePath("Archive/jsons");
			Directory.CreateDirectory(jsons);
			File.WriteAllText(Path.Combine(jsons, "ziplist.json"), """
				[{"fileName":"base","hash":"h1","fileSize":"100"},
				{"fileName":"chara","hash":"h2new","fileSize":"200"},
				{"fileName":"SubExternalResources_bg","hash":"h3","fileSize":"400"}]
				""");
			File.WriteAllText(Path.Combine(jsons, "BaseAssetZipList.json"), """
				[{"fileName":"base","hash":"h1","fileSize":"100"},{"fileName":"chara","hash":"h2old","fileSize":"200"}]
				""");
			ZipDownloader downloader = new UnityEngine.GameObject("ZipDownloader").AddComponent<ZipDownloader>();

			downloader.SetDownloadList();
			Assert.Equal(600, downloader.GetTotalBytesZipList());
			Assert.Equal(200, downloader.GetMainBytesZipList());

			// The first of the two finishes; a restart then asks only for the other.
			downloader.Init(downloader.gameObject.AddComponent<CommonDownloader>());
			downloader.Run();
			downloader.OnWorkerSuccess(0, 1, 1f);
			downloader.SetDownloadList();
			Assert.Equal(400, downloader.GetTotalBytesZipList());
			UnityEngine.Object.Destroy(downloader.gameObject);
		}
	}
}
