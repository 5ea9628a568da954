using System.IO;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class DataLoadTests
	{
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
