/*
 * Sets a single text string on a board and reads it back.
 */
using UnityEngine;

internal interface IBoard
{
	// テキスト設定
	void SetText(string str);

	// テキスト取得
	string GetText();
}
