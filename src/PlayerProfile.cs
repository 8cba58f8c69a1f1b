/*
 * A MonoBehaviour with only an explicit, empty parameterless constructor.
 */
using UnityEngine;

public class PlayerProfile : MonoBehaviour {

	public PlayerProfile(){
	}
}
