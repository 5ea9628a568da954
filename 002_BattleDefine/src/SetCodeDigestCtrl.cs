using UnityEngine;
using UnityEngine.UI;

//コード詳解ページのデバッグメニューEX
public class SetCodeDigestCtrl : MonoBehaviour {
}//SetCodeDigestCtrl
