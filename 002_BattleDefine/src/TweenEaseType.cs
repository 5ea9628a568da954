/// <summary>
/// ゲージなどの補間の種類.
/// </summary>
public enum TweenEaseType
{
	linear = 0,
	easeInQuad,
}
