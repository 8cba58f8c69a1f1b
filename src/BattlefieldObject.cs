/*
 * Base component giving battlefield objects a name, defaulting to "object".
 */
using UnityEngine;

public class BattlefieldObject : MonoBehaviour {
	public string objectName = "object";
}
