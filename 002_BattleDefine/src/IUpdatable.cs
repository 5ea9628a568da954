/// <summary>
/// キャラクター情報表示用インターフェース
/// </summary>
interface IUpdatable
{
	/// <summary>
	/// キャラクター情報表示用インターフェース
	/// </summary>
	void OnUpdate(CharacterInfo_Common.MODE mode);
}
