using System.Collections.Generic;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class TakeoverTests
	{
		static Dictionary<string, object> s_Answer;
		static SakashoError s_Error;

		static void Wait()
		{
			for (int i = 0; i < 10 && s_Answer == null && s_Error == null; i++)
				Engine.RunFrame();
		}

		static void Ask(System.Action<System.Action<Dictionary<string, object>>, System.Action<SakashoError>> call)
		{
			s_Answer = null;
			s_Error = null;
			call(a => s_Answer = a, e => s_Error = e);
			Wait();
		}

		[Fact]
		public void APassphraseIssuedOnOneDeviceTakesThePlayerOverOnAnother()
		{
			SakashoUserToken.ClearDeviceLoginData();
			Ask((ok, ng) => SakashoAPIProxy.CreatePlayer_Call(ok, ng));
			int playerId = DictionaryUtil.GetInt(s_Answer, "player_id");
			Ask(SakashoAPIProxy.GetPassphrase);
			string passphrase = DictionaryUtil.GetString(s_Answer, "passphrase");

			// The new device has no player of its own; the passphrase brings the old one back.
			SakashoUserToken.ClearDeviceLoginData();
			Ask((ok, ng) => SakashoAPIProxy.CreatePlayerFromPassphraseWithPlayerId(playerId, passphrase, ok, ng));
			Assert.Equal(playerId, DictionaryUtil.GetInt(s_Answer, "player_id"));
		}
	}
}
