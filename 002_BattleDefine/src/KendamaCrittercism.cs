/*
 * Holds four inspector-editable app ID strings and, in Awake, starts the CrittercismAndroid
 * plugin.
 */
using UnityEngine;

public class KendamaCrittercism : MonoBehaviour {

    [SerializeField]
    [Header("開発用iOS AppID")]
    public string CrittercismiOSAppID_DEV  = "YOUR IOS APP ID GOES HERE";
    [SerializeField]
    [Header("開発用Android AppID")]
    public string CrittercismAndroidAppID_DEV = "YOUR ANDROID APP ID GOES HERE";
    [SerializeField]
    [Header("本番用iOS AppID")]
    public string CrittercismiOSAppID_LIVE = "YOUR IOS APP ID GOES HERE";
    [SerializeField]
    [Header("本番用Android AppID")]
    public string CrittercismAndroidAppID_LIVE = "YOUR ANDROID APP ID GOES HERE";

    void Awake () {
        // Only the development Android ID is passed to Init. The live IDs and the iOS IDs are not
        // read here.
        CrittercismAndroid.Init ( CrittercismAndroidAppID_DEV );
    }
}
