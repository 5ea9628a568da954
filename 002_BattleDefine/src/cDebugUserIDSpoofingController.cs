using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UserIDのなりすまし
/// </summary>
public class cDebugUserIDSpoofingController : MonoBehaviour
{
}//cDebugUserIDSpoofingController
