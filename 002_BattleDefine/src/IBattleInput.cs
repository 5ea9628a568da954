/*
 * Contract for battle controls, split into stick and flick input, normal attack, indexed character
 * switch and skill buttons, and the super skill button. Most inputs pair a pressed flag with a
 * float last-press time, and the normal attack also tracks hold time and a repeat count. Members
 * taking an int index address one button slot, and the Reset methods clear that slot's last-press
 * time. Many members have setters, so callers as well as the implementation can write input state.
 */
using UnityEngine;

public interface IBattleInput
{
	// スティック入力値
	Vector2 StickInput { get; set; }

	// スティック入力判定
	bool IsStickInput { get; }

	// どこかしらのボタンが入力済みかどうか
	bool IsAnyInput { get; }

	// フリック入力値
	Vector2 FlickInput { get; set; }

	// フリックの最終入力時間
	float LastFlickTime { get; set; }

	// スティック入力済みかどうか
	bool IsStickPress { get; set; }

	// スティックの最終入力時間
	float LastStickPressTime { get; set; }

	// 通常攻撃入力済みかどうか
	bool IsAttackButtonPressNow { get; set; }
	bool IsAttackButtonPress { get; set; }

	// 通常攻撃入力の最終押下時間
	float AttackButtonPressTime { get; set; }

	// 通常攻撃入力の最終ホールド時間
	float AttackButtonLastHoldTime { get; set; }

	// 通常攻撃入力の最終入力時間
	float AttackButtonLastPressTime { get; set; }

	// 通常攻撃の連打カウント
	int AttackButtonRepeatNum { get; }

	// キャラクタースイッチボタン入力済みかどうか
	bool IsCharacterSwitchButtonPressNow(int index);
	bool IsCharacterSwitchButtonPress(int index);

	// キャラクタースイッチボタンの最終入力時間
	float CharacterSwitchLastPressTime(int index);

	// キャラクタースイッチボタンの最終入力時間リセット
	void ResetCharacterSwitchButtonLastPress(int index);

	// スキルボタン入力済みかどうか
	bool IsSkillButtonPressNow(int index);
	bool IsSkillButtonPress(int index);

	// スキルボタンの最終入力時間
	float SkillButtonLastPressTime(int index);

	// スキルボタンの最終入力時間リセット
	void ResetSkillButtonLastPress(int index);

	void SetSkillButton(int index);

	// 超スキルボタン入力済みかどうか
	bool IsSuperSkillButtonPress { get; }

	// 超スキルボタンの最終入力時間
	float SuperSkillButtonLastPressTime { get; set; }
}
