using System.Collections.Generic;
using BattleDefineStart;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class TakeoverTests
	{
		[Fact]
		public void APassphraseTakesThePlayerOverOnANewDeviceThroughTheTakeoverScreen()
		{
			// The old device: a player and the passphrase it was given.
			string data = ServerAnswer.CopyOfStartData();
			Launcher.Setup(data, "SQ_Takeover");
			ExcelMasterUtil.mfLoadInternalAll();
			SakashoUserToken.ClearDeviceLoginData();
			Dictionary<string, object> player = null, passphrase = null;
			SakashoAPIProxy.CreatePlayer_Call(a => player = a, null);
			ScreenRun.RunUntil(() => player != null);
			SakashoAPIProxy.GetPassphrase(a => passphrase = a, null);
			ScreenRun.RunUntil(() => passphrase != null);
			int playerId = DictionaryUtil.GetInt(player, "player_id");

			// The new device opens the take-over screen for a login, as the game start does.
			SakashoUserToken.ClearDeviceLoginData();
			AuthProxy.m_ActivateDevice.Reset();
			bool loggedIn = false;
			SQ_Takeover.Instance.StartLogin();
			SQ_Takeover.Instance.SetCallbackLoginSuccess(() => loggedIn = true);
			Engine.RunFrames(90);
			Assert.True(Launcher.Tap("m_ButtonPassphrase"));
			Engine.RunFrames(90);
			GameObject.Find("m_InputUserId").GetComponent<InputField>().text = playerId.ToString();
			GameObject.Find("m_InputPassphrase").GetComponent<InputField>().text = DictionaryUtil.GetString(passphrase, "passphrase");
			Assert.True(Launcher.Tap("m_ButtonDecide"));
			Engine.RunFrames(90);
			Assert.True(ScreenRun.DialogButton());
			ScreenRun.RunUntil(() => AuthProxy.m_ActivateDevice.m_call);

			// The device holds the old player; the game's server activates it, and the success dialog ends the login.
			Assert.Equal(playerId, SVO.user_id);
			ServerAnswer.Send(AuthProxy.m_ActivateDevice, "{\"user_id\":" + playerId + ",\"uuid\":\"u1\",\"session\":\"s1\"}");
			Engine.RunFrames(90);
			Assert.True(ScreenRun.DialogButton());
			Engine.RunFrames(90);
			Assert.True(loggedIn);
			Assert.Equal(0, PlayerPrefs.GetInt(OutGameConst.key_TakeoverDeviatedId));
			ScreenRun.Finish(data);
		}
	}
}
