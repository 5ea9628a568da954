using System.IO;
using BattleDefineStart;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.Start
{
    // Tests that drive the Unity stand-in's frame loop share its static state, so they run one at a time; the run's copy of the
    // data folder goes when they have run.
    [CollectionDefinition("Unity frame loop", DisableParallelization = true)]
    public class UnityFrameLoopCollection : ICollectionFixture<DataCopy> { }

    [Collection("Unity frame loop")]
    public class StartTests
    {
        [Fact]
        public void TheStartRunsFromSQ_IntroToSQ_GameStartAndItsTableBuildsLaterScenes()
        {
            string data = ServerAnswer.CopyOfStartData();

            Launcher.Setup(data);
            for (int i = 0; i < 3000 && Launcher.ActiveScene != "SQ_GameStart"; i++)
            {
                Engine.RunFrame();
                // SQ_Logo asks about push notifications in a dialog; the player answers it.
                if (i % 60 == 59 && Launcher.ActiveScene == "SQ_Logo")
                    Launcher.Tap("button");
            }
            Assert.Equal("SQ_GameStart", Launcher.ActiveScene);

            // A scene whose class is not named after it, loaded additively as the user page is.
            SA.m_SQManager.LoadAdditive(SQManager.SQ.USER_INFO);
            Engine.RunFrame();
            Assert.NotNull(SQ_UserInfoPageCtrl.Instance);
            Directory.Delete(data, true);
        }

        [Fact]
        public void OnTheSavedAsiaServerTheStartNamesTheAsiaAssetServer()
        {
            string data = ServerAnswer.CopyOfStartData();
            File.WriteAllText(Path.Combine(data, "PlayerPrefs.json"), """{"Ints":{"PUSH_FLAG":1,"server_define_type":16}}""");
            ServerDefineType before = SVO.server_define_type;
            try
            {
                Launcher.Setup(data);
                for (int i = 0; i < 3000 && Launcher.ActiveScene != "SQ_GameStart"; i++)
                    Engine.RunFrame();
                Assert.Equal(ServerDefineType.Asia, SVO.server_define_type);
                Assert.Equal(OutGameConst.sakashoAssetBaseUrlASIA, SVO.m_SakashoAssetBaseUrl);
            }
            finally
            {
                SVO.server_define_type = before;
                Directory.Delete(data, true);
            }
        }
    }
}
