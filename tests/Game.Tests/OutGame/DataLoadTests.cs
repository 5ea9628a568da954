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
		public void AReturningPlayersDataLoadUnpacksTheAssetFolderAndGoesOnToMyPage()
		{
			string data = ScreenRun.Start();
			try
			{
				// What the app ships itself: the loading screen's picture book (one story of one page) and the first download's
				// question; the player past every tutorial, the static data the title has read (the opening movie's name), my
				// page's greetings and backgrounds and every master the data load reads (those the player's screens do not give,
				// empty), all served from the asset folder.
				ServerAnswer.InternalMaster(data, "load_main_mast_VOs", """[{"id":"s1","title":"First","character":"Kiyo","img":"load/s1.png"}]""");
				ServerAnswer.InternalMaster(data, "load_scenario_mast_VOs", """[{"id":"s1","no":1,"text":"Once upon a time"}]""");
				ServerAnswer.InternalMaster(data, "internal_text_mast_VOs", """[{"id":"DATA_FIRST_DOWNLOAD_MESSAGE","text_ja":"Download {0}?"}]""");
				ExcelMasterUtil.mfLoadInternalAll();
				// Kiyo's body (touch area 1) speaks a line of each trust level up to hers (3) (the rects given first are read).
				ServerAnswer.Master("chara_touch_rect_mast_VOs", Rect, chara_touch_rect_mast_Proxy.mfLoadAsync, chara_touch_rect_mast_Proxy.mfIsLoadFinish);
				ServerAnswer.Master("chara_zoom_rect_mast_VOs", Rect, chara_zoom_rect_mast_Proxy.mfLoadAsync, chara_zoom_rect_mast_Proxy.mfIsLoadFinish);
				ScreenRun.Player(data, voices: "[" + string.Join(",", new[] { "Gozen", "Gogo", "Yoru", "Shinya" }
					.Select(t => "{\"chara_id\":\"c00001\",\"voice_id\":\"myPage" + t + "VoiceKey\",\"message\":\"Hello\"}")) + """
					,{"chara_id":"c00001","voice_id":"body","trust_level":1,"message":"Hm"},{"chara_id":"c00001","voice_id":"body","trust_level":3,"message":"Dear"}]
					""");
				CommonProxy.GetStaticData();
				ServerAnswer.Send(CommonProxy.m_GetStaticData, """{"opening_movie_file_name":"tenhyaku_OP_1280x720.usm","signature":[],"title_events":[]}""");
				foreach (string time in new[] { "hiru", "yoru" })
					ServerAnswer.Bundle(data, "bg/mypagebackground_" + time, ("Assets/ExternalResources/bg/mypageBackground_" + time + "/Adventure/mypageBackground_" + time + ".png", string.Empty));
				ServerAnswer.EmptyMasters(data);
				long size = AssetFolder(data);
				// The backgrounds leave the app's own archive: my page reads them only from the unpacked zip.
				Directory.Delete(Path.Combine(data, "StreamingAssets/Android/Tutorial/Archive/bg"), true);

				ScreenRun.KeepLog();
				SA.m_SQManager.LoadAsync(SQManager.SQ.DATA_LOAD);
				// The zip list asks for the zip's size; the player agrees (the dialog's last button, "yes"). The zip is downloaded,
				// recorded for a resume and unpacked (on a thread of its own, for as many frames as that takes), then deleted.
				Text question = null;
				ScreenRun.RunUntil(() => (question = SA.m_CommonDialogCtrl.GetComponentsInChildren<Text>().FirstOrDefault(t => t.text.StartsWith("Download"))) != null);
				Assert.Equal("Download " + StorageUtil.GetStringConvert(size) + "?", question?.text);
				Assert.True(ScreenRun.DialogButton());
				string zip = LocalFileManager.getFilePath("Archive/base.zip"), unpacked = LocalFileManager.getFilePath("Archive/bg/mypagebackground_hiru.bytes");
				for (int i = 0; i < 100000 && (File.Exists(zip) || !File.Exists(unpacked)); i++)
					Engine.RunFrame();
				Assert.True(File.Exists(unpacked) && !File.Exists(zip));
				Assert.Contains("\"h1\"", File.ReadAllText(LocalFileManager.getFilePath("Archive/jsons/BaseAssetZipList.json")));
				// The asset lists are read, the comic list asked for and the masters read from the unpacked bundles; a tap then
				// starts the game, which goes through SQ_LoginBonus to my page.
				ScreenRun.RunUntil(() => GameObject.Find("m_TapToStart")?.GetComponent<ButtonCtrlColorManager>().enable == true, new[] { ("LoadingImageList", """{"loading_resource":[]}""") });
				Assert.True(StandInInput.Tap(GameObject.Find("m_TapToStart").GetComponentInChildren<ButtonCtrl>().gameObject));
				ScreenRun.RunUntil(() => Object.FindObjectOfType<SQ_MyPageCtrl>()?.m_Mode == SQ_MyPageCtrl.MODE.CLICK_LOOP, MyPageTests.Answers("{}"));
				string error = ScreenRun.Errors();

				SQ_MyPageCtrl myPage = Object.FindObjectOfType<SQ_MyPageCtrl>();
				Assert.True(myPage?.m_Mode == SQ_MyPageCtrl.MODE.CLICK_LOOP, "mode " + myPage?.m_Mode + "; errors:\n" + error);
				Assert.True(error.Length == 0, error);

				// The greeting is shown and closes once over; a touch on her body is answered with the line of her trust, shown
				// while she talks and closed after.
				ScreenRun.KeepLog();
				CharacterViewMessageCtrl message = Object.FindObjectOfType<CharacterViewMessageCtrl>();
				EmoteRenderImageCtrl chara = Object.FindObjectOfType<EmoteRenderImageCtrl>();
				bool greeted = false;
				ScreenRun.RunUntil(() => (greeted |= !message.IsClose()) && message.IsClose());
				Assert.True(greeted && ScreenRun.Tap(chara, chara.name));
				ScreenRun.RunUntil(() => !chara.m_EmoteCtrl.IsTalking);
				Assert.True(!chara.m_EmoteCtrl.IsTalking && !message.IsClose());
				ScreenRun.RunUntil(message.IsClose);
				error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
				Assert.Equal("Dear", message.GetComponentInChildren<Text>().text);
				Assert.True(message.IsClose());
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		[Fact]
		public void AZipThatCannotBeUnpackedIsKeptAndItsRetryDownloadsAndUnpacksIt()
		{
			string data = ScreenRun.Start();
			try
			{
				ServerAnswer.InternalMaster(data, "internal_text_mast_VOs", """[{"id":"DATA_FIRST_DOWNLOAD_MESSAGE","text_ja":"Download {0}?"},{"id":"DATA_DOWNLOAD_RETRY_MESSAGE","text_ja":"Retry?"}]""");
				ExcelMasterUtil.mfLoadInternalAll();
				ScreenRun.Player(data);
				// Two zips on the server, one bundle each; where the second's bundle is unpacked a folder of its name is in the way.
				string zips = Directory.CreateDirectory(Path.Combine(data, Launcher.AssetServer, "Zip/Android")).FullName;
				foreach (string name in new[] { "base", "chara" })
				{
					string folder = Directory.CreateDirectory(Path.Combine(data, "zip-" + name, name)).FullName;
					File.WriteAllText(Path.Combine(folder, name + "1.bytes"), name);
					ZipFile.CreateFromDirectory(Path.GetDirectoryName(folder), Path.Combine(zips, name + ".zip"));
				}
				File.WriteAllText(Path.Combine(zips, "ziplist.json"), """[{"fileName":"base","hash":"h1","fileSize":"10"},{"fileName":"chara","hash":"h2","fileSize":"10"}]""");
				string chara = LocalFileManager.getFilePath("Archive/chara/chara1.bytes");
				Directory.CreateDirectory(chara);

				SA.m_SQManager.LoadAsync(SQManager.SQ.DATA_LOAD);
				Assert.True(ScreenRun.DialogButton());
				// The first is unpacked and deleted; the second, not unpacked, is kept and a retry is offered (its left button).
				ScreenRun.RunUntil(() => SA.m_CommonDialogCtrl.IsOpen() && SA.m_CommonDialogCtrl.GetComponentsInChildren<Text>().Any(t => t.text == "Retry?"));
				Assert.True(SA.m_CommonDialogCtrl.GetComponentsInChildren<Text>().Any(t => t.text == "Retry?"));
				Assert.True(File.Exists(LocalFileManager.getFilePath("Archive/base/base1.bytes")) && !File.Exists(LocalFileManager.getFilePath("Archive/base.zip")));
				Assert.True(File.Exists(LocalFileManager.getFilePath("Archive/chara.zip")));
				Directory.Delete(chara);
				Assert.True(ScreenRun.DialogButton(false));
				ScreenRun.RunUntil(() => File.Exists(chara) && !File.Exists(LocalFileManager.getFilePath("Archive/chara.zip")));
				Assert.Equal("chara", File.ReadAllText(chara));
				Assert.False(File.Exists(LocalFileManager.getFilePath("Archive/chara.zip")));
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		[Fact]
		public void APictureBookPictureThatIsNoImageStillLetsThePlayerTurnToTheNextStory()
		{
			string data = ScreenRun.Start();
			try
			{
				// The picture book's two stories: the first's picture, served, is text and no image; the player past every
				// tutorial, the download's question and every master the data load reads, empty.
				string picture = Path.Combine(data, "s1.png");
				File.WriteAllText(picture, "This file holds no picture at all.");
				ServerAnswer.InternalMaster(data, "load_main_mast_VOs", "[{\"id\":\"s1\",\"title\":\"First\",\"character\":\"Kiyo\",\"img\":\"file://" + picture
					+ "\"},{\"id\":\"s2\",\"title\":\"Second\",\"character\":\"Jin\",\"img\":\"load/s2.png\"}]");
				ServerAnswer.InternalMaster(data, "load_scenario_mast_VOs", """[{"id":"s1","no":1,"text":"Once upon a time"},{"id":"s2","no":1,"text":"Long ago"}]""");
				ServerAnswer.InternalMaster(data, "internal_text_mast_VOs", """[{"id":"DATA_FIRST_DOWNLOAD_MESSAGE","text_ja":"Download {0}?"}]""");
				ExcelMasterUtil.mfLoadInternalAll();
				ScreenRun.Player(data);
				ServerAnswer.EmptyMasters(data);
				AssetFolder(data);

				// The player agrees to the download; once it is unpacked and the game waits for a tap to start, the player turns
				// the picture book on to the next story.
				SA.m_SQManager.LoadAsync(SQManager.SQ.DATA_LOAD);
				Assert.True(ScreenRun.DialogButton());
				string zip = LocalFileManager.getFilePath("Archive/base.zip"), unpacked = LocalFileManager.getFilePath("Archive/bg/bg001.bytes");
				for (int i = 0; i < 100000 && (File.Exists(zip) || !File.Exists(unpacked)); i++)
					Engine.RunFrame();
				ScreenRun.RunUntil(() => GameObject.Find("m_TapToStart")?.GetComponent<ButtonCtrlColorManager>().enable == true, new[] { ("LoadingImageList", """{"loading_resource":[]}""") });
				PictureBookCtrl book = Object.FindObjectOfType<PictureBookCtrl>();
				Text story = book.GetComponentsInChildren<Text>().First(t => t.name == "m_SubTitle");
				Assert.Equal("Kiyo", story.text);
				Assert.True(ScreenRun.Tap(book, "m_ButtonNext"));
				ScreenRun.RunUntil(() => story.text != "Kiyo");
				Assert.Equal("Jin", story.text);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>Kiyo's touch and zoom rect: her body (area 1) over the whole picture.</summary>
		const string Rect = """[{"chara_id":"c00001","area_no":1,"area_rect":[-5000,-5000,10000,10000],"voice_id":["body"]}]""";

		/// <summary>
		/// The bundles given so far (the tutorial archive of data folder <paramref name="data"/>) as the asset server serves them:
		/// packed in one zip that the zip list names, each alone (Archive), and named in the asset lists, one a bundle folder and
		/// the root list of those folders, that the server holds (ArcList) and that the zip's asset info brings (Zip). Returns the
		/// zip's size.
		/// </summary>
		internal static long AssetFolder(string data)
		{
			string bundles = Path.Combine(data, "StreamingAssets/Android/Tutorial/Archive");
			string server = Path.Combine(data, Launcher.AssetServer, "ArcList/Android"), zips = Path.Combine(data, Launcher.AssetServer, "Zip/Android");
			string zip = Path.Combine(zips, "base.zip");
			ZipFile.CreateFromDirectory(bundles, zip);
			long size = new FileInfo(zip).Length;
			File.WriteAllText(Path.Combine(zips, "ziplist.json"), "[{\"fileName\":\"base\",\"hash\":\"h1\",\"fileSize\":\"" + size + "\"}]");
			string[] dirs = Directory.GetDirectories(bundles).Select(Path.GetFileName).ToArray();
			foreach (string dir in dirs)
			{
				// each bundle also alone, its file a zip of its folder (its size in the lists)
				string alone = Directory.CreateDirectory(Path.Combine(data, Launcher.AssetServer, "Archive/Android", dir)).FullName;
				foreach (string file in Directory.GetFiles(Path.Combine(bundles, dir), "*.bytes"))
					ZipFile.CreateFromDirectory(Path.ChangeExtension(file, null), Path.Combine(alone, Path.GetFileName(file)));
				string files = string.Join(",", Directory.GetFiles(alone).Select(f => "{\"_sName\":\"" + Path.GetFileName(f) + "\",\"_sPath\":\"" + dir + "/"
					+ Path.GetFileName(f) + "\",\"_sHashCode\":\"h1\",\"_lFileSize\":" + new FileInfo(f).Length + "}"));
				foreach (string folder in new[] { server, zips })
					File.WriteAllText(Path.Combine(folder, dir + ".json"), "{\"_sHashCode\":\"h1\",\"_lAssetBundleFileLists\":[" + files + "]}");
			}
			string root = "{\"_sDate\":\"19700101\",\"_lAssetBundleDirLists\":[" + string.Join(",", dirs.Select(d => "{\"_sDirName\":\"" + d + "\",\"_sHashCode\":\"h1\"}")) + "]}";
			File.WriteAllText(Path.Combine(server, "Android.json"), root);
			File.WriteAllText(Path.Combine(zips, "Android.json"), root);
			File.WriteAllText(Path.Combine(zips, "zipAssetlist.json"), "[\"Android\"," + string.Join(",", dirs.Select(d => "\"" + d + "\"")) + "]");
			return size;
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
