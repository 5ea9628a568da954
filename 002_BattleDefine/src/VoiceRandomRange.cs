/// <summary>
/// 信頼度ボイスを選ぶ範囲. 信頼度ボイスの表 (9種類) の 1～3番目、4～6番目、7～9番目.
/// </summary>
public enum VoiceRandomRange
{
	OneThree,
	FourSix,
	SevenNine,
}
