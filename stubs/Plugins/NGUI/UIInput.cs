// Stand-in for NGUI's UIInput (NGUI is not on this machine): only the typed text.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public string value = "";
}
