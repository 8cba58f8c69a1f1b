/*
 * Keeps its object across scene loads and logs the object's name when clicked.
 */
using UnityEngine;

public class DebugLabel : MonoBehaviour
{
	void Awake ()
	{
		DontDestroyOnLoad(this.gameObject);
	}
	
	void Start ()
	{
	}

	void Update ()
	{
	}

	void OnClick ()
	{
		Debug.Log ("DEBUG COLLISION ACTIVE. " + this.gameObject.name);
	}
}
