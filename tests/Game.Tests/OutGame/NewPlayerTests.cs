using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class NewPlayerTests
	{
		[Fact]
		public void AResumeAfterTheBattleIntroductionMovesOnToTheQuestPage()
		{
			ServerAnswer.Setup();
			SVO.user_data.tutorial_progress[8001] = 24;
			GameObject[] residents =
			{
				new GameObject("SQManager", typeof(RectTransform), typeof(SQManager)),
				new GameObject("ChangeViewLoadingCtrl", typeof(RectTransform), typeof(ChangeViewLoadingCtrl)),
				new GameObject("TipLoadingCtrl", typeof(RectTransform), typeof(TipLoadingCtrl)),
			};
			residents[2].SetActive(true);	// the tip screen hides itself on Awake; its view fades in under it
			GameObject newPlayer = new GameObject("SQ_NewPlayerCtrl", typeof(RectTransform), typeof(SQ_NewPlayerCtrl));

			for (int i = 0; i < 120 && SA.m_SQManager.CurrectSQ != SQManager.SQ.QUEST_PAGE; i++)
				Engine.RunFrame();

			Assert.Equal(SQManager.SQ.QUEST_PAGE, SA.m_SQManager.CurrectSQ);
			Object.Destroy(newPlayer);
			foreach (GameObject resident in residents)
				Object.Destroy(resident);
		}
	}
}
