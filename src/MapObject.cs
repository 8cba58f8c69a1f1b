/*
 * Holds one map's scene anchors: per-side battle and preparation troop slots, each side's shield
 * anchor, and an effects anchor.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapObject : MonoBehaviour {

	public string mapId; 
	public List<Transform> transform_troop_blue_battle;
	public List<Transform> transform_troop_red_battle;
	public List<Transform> transform_troop_blue_prepare;
	public List<Transform> transform_troop_red_prepare;
	public Transform transform_shield_blue;
	public Transform transform_shield_red;
	public Transform transform_effect;
}
