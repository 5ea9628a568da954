using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class TakeoverTests
	{
		[Fact]
		public void APassphraseTakesThePlayerOverOnANewDeviceThroughTheTitlesTakeoverButton()
		{
			// The old device: a player and the passphrase it was given; the app's texts of the input's refusals.
			string data = ScreenRun.Start();
			try
			{
				ServerAnswer.InternalMaster(data, "internal_text_mast_VOs", """
					[{"id":"TAKEOVER_INVALID_USER_ID","text_ja":"No id"},{"id":"TAKEOVER_INVALID_PASSPHRASE","text_ja":"No passphrase"}]
					""");
				ExcelMasterUtil.mfLoadInternalAll();
				Dictionary<string, object> player = ScreenRun.SakashoPlayer(), passphrase = null;
				SakashoAPIProxy.GetPassphrase(a => passphrase = a, null);
				ScreenRun.RunUntil(() => passphrase != null);
				string playerId = DictionaryUtil.GetInt(player, "player_id").ToString();

				// The new device: the title logs in as a player of its own (Sakasho's new player, the game's new uuid) and waits
				// for a tap; its take-over button opens SQ_Takeover over it, whose passphrase button opens the input.
				SakashoUserToken.ClearDeviceLoginData();
				SQ_GameStartCtrl title = ScreenRun.Title(User("7"));
				bool opened = ScreenRun.Tap("m_ButtonTakeOver");
				ScreenRun.RunUntil(() => SQ_Takeover.Instance != null && SA.m_APILoadingCtrl.IsClose());
				opened &= ScreenRun.Tap("m_ButtonPassphrase");

				// An empty id, then an empty passphrase, are refused by their dialogs, and nothing is posted.
				string noId = Decide("", ""), noPassphrase = Decide(playerId, "");
				bool posted = AuthProxy.m_ActivateDevice.m_call;
				// Given both, the confirmation's yes takes over the old player: the game's server is asked to activate this
				// device with the old player's token, and the success dialog's button has the title log in as them.
				Decide(playerId, DictionaryUtil.GetString(passphrase, "passphrase"));
				ScreenRun.RunUntil(() => AuthProxy.m_ActivateDevice.m_call);
				string token = (string)AuthProxy.m_ActivateDevice.m_APIProxy.m_param["sakasho_token"];
				ServerAnswer.Send(AuthProxy.m_ActivateDevice, "{\"user_id\":" + playerId + ",\"uuid\":\"u1\",\"session\":\"s1\"}");
				bool succeeded = ScreenRun.DialogButton();
				ScreenRun.RunUntil(() => SQ_Takeover.Instance == null && title.m_Mode == SQ_GameStartCtrl.MODE.CLICK_LOOP && SVO.user_data.user_id.ToString() == playerId,
					(MemberProxy.m_GetUserData, User(playerId)));
				string error = ScreenRun.Errors();

				Assert.True(opened, "no take-over input; errors:\n" + error);
				Assert.Equal(("No id", "No passphrase", false), (noId, noPassphrase, posted));
				Assert.StartsWith("linkage" + playerId + "x", token);
				Assert.True(succeeded && SQ_Takeover.Instance == null && title.m_Mode == SQ_GameStartCtrl.MODE.CLICK_LOOP, "not logged in; errors:\n" + error);
				Assert.Equal((playerId, playerId), (SVO.user_id.ToString(), SVO.user_data.user_id.ToString()));
				Assert.Equal(0, PlayerPrefs.GetInt(OutGameConst.key_TakeoverDeviatedId));
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>The game's server's answer to the title's GetUserData for player <paramref name="id"/>, past every tutorial.</summary>
		static string User(string id) => "{\"user\":{\"user_id\":" + id + ",\"tutorial_progress\":{\"8001\":99}}}";

		/// <summary>
		/// Fills the take-over's input once it is open, taps its decide button and, if a dialog answers, closes it: its message
		/// (one of the app's texts), or null.
		/// </summary>
		static string Decide(string id, string passphrase)
		{
			ScreenRun.RunUntil(() => Object.FindObjectOfType<TakeoverInputPassphraseDialog>()?.IsOpen() == true);
			GameObject.Find("m_InputUserId").GetComponent<InputField>().text = id;
			GameObject.Find("m_InputPassphrase").GetComponent<InputField>().text = passphrase;
			ScreenRun.Tap("m_ButtonDecide");
			ScreenRun.RunUntil(SA.m_CommonDialogCtrl.IsOpen);
			string message = SA.m_CommonDialogCtrl.GetComponentsInChildren<Text>().Select(t => t.text).FirstOrDefault(t => t.StartsWith("No "));
			ScreenRun.DialogButton();
			return message;
		}
	}
}
