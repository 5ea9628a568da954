/// <summary>
/// 演出の再生設定（SVO.m_IsPlaySetting_* の値）
/// </summary>
public enum PlaySetting_ON_OFF
{
	OFF = 0,	// 再生しない
}
