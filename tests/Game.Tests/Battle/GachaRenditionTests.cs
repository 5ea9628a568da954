using System.Linq;
using BattleDefineStart;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.Battle
{
	[Collection("Unity frame loop")]
	public class GachaRenditionTests
	{
		[Fact]
		public void ADrawAnswerReachesTheRenditionsResultScreen()
		{
			Launcher.Setup(ServerAnswer.CopyOfStartData(), "SQ_GachaRendition");
			Engine.RunFrame();
			// A coin's title is read from the text master.
			ServerAnswer.Setup();
			// As SQ_GachaCtrl's draw does: the answer goes to the rendition scene, which it starts after the fade.
			GachaProxy.GachaSpin(new GachaSpinStruct("p1721", "1", 12, "copper_coin", null, false, false, false), vo =>
			{
				SQ_GachaRenditionCtrl.Instance.Init(null, vo, GachaButtonType.UNDEFIND);
				SQ_GachaRenditionCtrl.Instance.Run();
			});
			string twelve = string.Join(",", Enumerable.Repeat("{\"reward_type\":\"copper_coin\",\"copper_coin\":\"100\"}", 12));
			ServerAnswer.Send(GachaProxy.m_GachaSpin, "{\"chara_got\":[],\"accessory_got\":[],\"item_got\":[],\"chara_story_open\":[],\"gacha\":[" + twelve + "]}");
			SA.m_CommonCanvasCtrl.Fade2DIn();
			Engine.RunFrames(60);

			// The result screen made its list from the draw: twelve rewards take the scrolling list.
			Assert.True(GachaRenditionResultCtrl.Instance.IsUseScrollList);
			Object.Destroy(SA.m_SQManager.transform.parent.gameObject);
			Engine.RunFrame();
		}
	}
}
