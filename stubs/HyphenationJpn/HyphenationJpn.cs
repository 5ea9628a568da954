// Stand-in for HyphenationJpn (Japanese line-breaking for uGUI Text): puts the given text into the Text beside it; with nothing drawn there is no width to break lines at.
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class HyphenationJpn : MonoBehaviour
{
	public void GetText(string text)
	{
		GetComponent<Text>().text = text;
	}
}
