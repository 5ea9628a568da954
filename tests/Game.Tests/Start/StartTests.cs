using System.IO;
using BattleDefineStart;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.Start
{
    // Tests that drive the Unity stand-in's frame loop share its static state, so they run one at a time.
    [CollectionDefinition("Unity frame loop", DisableParallelization = true)]
    public class UnityFrameLoopCollection { }

    [Collection("Unity frame loop")]
    public class StartTests
    {
        [Fact]
        public void TheStartRunsFromSQ_IntroToSQ_GameStart()
        {
            Launcher.Setup(Launcher.DefaultDataPath);
            for (int i = 0; i < 3000 && Launcher.ActiveScene != "SQ_GameStart"; i++)
                Engine.RunFrame();
            Assert.Equal("SQ_GameStart", Launcher.ActiveScene);
        }
    }
}
