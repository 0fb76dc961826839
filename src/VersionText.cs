/*
 * At start, shows a fixed version label on a Text, using the one on this object when none is
 * assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionText : MonoBehaviour {

	public Text TextVisual;

	// Use this for initialization
	void Start () {
		if (TextVisual == null)
		{
			TextVisual = GetComponent <Text> ();
		}
		if (TextVisual != null)
		{
			TextVisual.text = "v2.3.11";
		}
	}
}
