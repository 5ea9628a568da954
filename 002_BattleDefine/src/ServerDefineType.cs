/// <summary>
/// 接続先サーバーの種類. アプリのビルドごとに決まる.
/// </summary>
public enum ServerDefineType
{
	None = 0,
	Live,		// 本番
	Live_A,		// 本番 (審査)
	Stage,
	Staging2,
	Stage2,
	Stage3,
	Dev3,
	Dev4,
	Stage4,
	Stage5,
	Stage6,
	Stage7,
	Stage8,
	Stage9,
	Stage10,
	Asia,
	Korea,
	KoreaQA,
}
