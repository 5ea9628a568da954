/*
 * Checks how adventure script commands turn argument dictionaries and script text into their
 * fields. Missing or unparseable values take defaults, jump labels are upper-cased, comments are
 * stripped only outside quotes and unknown command names are rejected.
 */
using System.Collections.Generic;
using Xunit;

namespace Game.Tests.Adventure
{
	public class ScriptCommandTests
	{
		[Fact]
		public void EmoteCommandTakesDefaultsForMissingOrBadValues()
		{
			var action = new ScriptCommandEmoteAction();
			// Face is given as "x", which is not a number, so the assertions below show it falls
			// back to 0 like the fields left out.
			action.Parse(new Dictionary<string, string> { { "actionName", "EMOTE_SHOW_WAIT" }, { "face", "x" } });

			Assert.Equal(ScriptCommandConst.EmoteType.EMOTE_SHOW_WAIT, action._Type);
			Assert.True(action.IsWaitCommand());
			Assert.Equal(0, action._iArg_Face);
			Assert.Equal(-1, action._iArg_EmoteSwitch);
			Assert.Equal(1.0f, action._fArg_EffectScl);
			Assert.Equal(60, action._iArg_ShakeTime);
			Assert.Equal(ScriptCommandConst.CharacterPosition.center, action._eArg_Position);
		}

		[Fact]
		public void JumpLabelIsUpperCasedAndMissingLabelStaysNull()
		{
			var jump = new ScriptCommandControlAction();
			jump.Parse(new Dictionary<string, string> { { "actionName", "JUMP" }, { "label", "yes_route" } });
			Assert.Equal("JUMP", jump._sActionName);
			Assert.Equal("YES_ROUTE", jump._sArg_Label);

			var label = new ScriptCommandControlAction();
			label.Parse(new Dictionary<string, string> { { "actionName", "LABEL" } });
			Assert.Null(label._sArg_Label);
		}

		[Fact]
		public void ACommentIsStrippedOnlyOutsideQuotes()
		{
			// The first // sits inside the quoted text and stays. The ones after speed=2 and after
			// se01 start comments that are dropped, so the speed still parses as 2 and the id
			// carries no trailing text.
			clsParsedScript parsed = SQ_AdventureCtrl.mfParseScript("MESSAGE text=\"a // b\" speed=2 // note\nSE id=se01 //x");

			var message = (ScriptCommandMessageAction)parsed.ScriptCommandActions[0];
			Assert.Equal("a // b", message._TextLineList[0]._BaseList[0].Text);
			Assert.Equal(2, message._iArg_DelayTime);
			Assert.Equal("se01", ((ScriptCommandSoundAction)parsed.ScriptCommandActions[1])._s_Arg_ID);
		}

		[Fact]
		public void UnknownCommandNameIsRejected()
		{
			var action = new ScriptCommandSystemAction();
			Assert.Throws<System.ArgumentException>(() => action.Parse(new Dictionary<string, string> { { "actionName", "WAIT_FOREVER" } }));
		}
	}
}
