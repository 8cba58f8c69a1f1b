// Stand-in for NGUI's UIAnchor and UIStretch (NGUI is not on this machine):
// the screen never changes size here, so they only keep what the scripts set.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public GameObject container;
}

public class UIStretch : MonoBehaviour
{
}
