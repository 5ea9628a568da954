#if PRODUCTION_DEBUG_TOOL

using UnityEngine;

public class SendPresentDebugCtrl : MonoBehaviour
{
   
}
#endif // PRODUCTION_DEBUG_TOOL//
