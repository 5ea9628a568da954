using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.Adventure
{
	[Collection("Unity frame loop")]
	public class AdventureRunTests
	{
		[Fact]
		public void TheControllerRunsAParsedScriptThroughItsJumpsToTheEnd()
		{
			SVO._AdventureScriptParsed = SQ_AdventureCtrl.mfParseScript(
				"JUMP label=B\n" +
				"RETURN_VALUE return_value=5\n" +
				"END\n" +
				"LABEL label=B\n" +
				"RETURN_VALUE return_value=2\n" +
				"END\n");
			SQ_AdventureCtrl adventure = new GameObject("SQ_AdventureCtrl", typeof(RectTransform)).AddComponent<SQ_AdventureCtrl>();

			adventure.Run(false, true);
			Assert.True(adventure.IsLoadFinish());
			adventure.StartAdv(false);
			for (int i = 0; i < 60 && !adventure.IsFinish(); i++)
				Engine.RunFrame();

			Assert.True(adventure.IsFinish());
			Assert.Equal(2, SVO._AdventureSelectorReturnValue);
			SVO._AdventureScriptParsed = null;
			Object.Destroy(adventure.gameObject);
		}
	}
}
