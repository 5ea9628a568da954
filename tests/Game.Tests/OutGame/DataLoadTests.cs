using System.IO;
using System.IO.Compression;
using System.Linq;
using BattleDefineStart;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class DataLoadTests
	{
		[Fact]
		public void AReturningPlayersDataLoadReadsTheAssetFolderAndUnpacksItsZip()
		{
			string data = ScreenRun.Start();
			try
			{
				// What the app ships itself: the loading screen's picture book (one story of one page) and the first download's
				// question; the player past every tutorial, and the static data the title has read.
				ServerAnswer.InternalMaster(data, "load_main_mast_VOs", """[{"id":"s1","title":"First","character":"Kiyo","img":"load/s1.png"}]""");
				ServerAnswer.InternalMaster(data, "load_scenario_mast_VOs", """[{"id":"s1","no":1,"text":"Once upon a time"}]""");
				ServerAnswer.InternalMaster(data, "internal_text_mast_VOs", """[{"id":"DATA_FIRST_DOWNLOAD_MESSAGE","text_ja":"Download {0}?"}]""");
				ExcelMasterUtil.mfLoadInternalAll();
				ScreenRun.Player(data);
				CommonProxy.GetStaticData();
				ServerAnswer.Send(CommonProxy.m_GetStaticData, """{"opening_movie_file_name":"tenhyaku_OP_1280x720.usm","signature":[],"title_events":[]}""");
				// The asset folder's zip list names one zip, which holds one bundle (its marker and its picture).
				string zips = Path.Combine(data, Launcher.AssetServer, "Zip/Android");
				File.WriteAllText(Path.Combine(zips, "ziplist.json"), """[{"fileName":"base","hash":"h1","fileSize":"2048"}]""");
				using (ZipArchive zip = ZipFile.Open(Path.Combine(zips, "base.zip"), ZipArchiveMode.Create))
				{
					zip.CreateEntry("bg/bg002.bytes");
					zip.CreateEntry("bg/bg002/Assets/ExternalResources/bg/bg002/Adventure/bg002.png");
				}

				ScreenRun.KeepLog();
				SA.m_SQManager.LoadAsync(SQManager.SQ.DATA_LOAD);
				// The zip list asks for 2.0KB; the player agrees (the dialog's last button, "yes"). The zip is downloaded, unpacked and recorded, the asset lists
				// read, and the loading screen's comic list asked for.
				Text question = null;
				ScreenRun.RunUntil(() => (question = SA.m_CommonDialogCtrl.GetComponentsInChildren<Text>().FirstOrDefault(t => t.text.StartsWith("Download"))) != null);
				Assert.Equal("Download 2.0KB?", question?.text);
				Assert.True(StandInInput.Tap(SA.m_CommonDialogCtrl.GetComponentsInChildren<ButtonCtrl>().Last().gameObject));
				ScreenRun.RunUntil(() => ResourceProxy.m_LoadingImageList.m_call);
				string error = ScreenRun.Errors();

				Assert.True(ResourceProxy.m_LoadingImageList.m_call, "no comic list asked for; errors:\n" + error);
				Assert.True(File.Exists(LocalFileManager.getFilePath("Archive/bg/bg002/Assets/ExternalResources/bg/bg002/Adventure/bg002.png")));
				Assert.False(File.Exists(LocalFileManager.getFilePath("Archive/base.zip")));
				Assert.Contains("\"h1\"", File.ReadAllText(LocalFileManager.getFilePath("Archive/jsons/BaseAssetZipList.json")));
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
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
