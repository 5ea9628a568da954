/// <summary>
/// Serializable pair of root and file names, stored as plain public fields.
/// </summary>
[System.Serializable]
public class clsTutorialAssetBundleInfo
{
  public string RootName;
  public string FileName;
}
