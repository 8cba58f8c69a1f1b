/*
 * Troop variant for planes that adds a plane type selector.
 */
using UnityEngine;

public class PlaneObject : TroopObject {

	public enum PlaneType{
		Default
	}
	
	public PlaneType type;
}
