/*
 * Holds a battle's map id, the starting red and blue troop id lists, and a private list of orders
 * that addOrder appends to in call order.
 */
using UnityEngine;
using System.Collections.Generic; 

public class TroopInfo
{
	public List<string> troopIdList;
	public TroopInfo()
	{
		troopIdList = new List<string>();
	}
}
public class BattleFieldData{
	public int mapId;
	public TroopInfo initRedTroop;
	public TroopInfo initBlueTroop;
	private List<AttackOrder> attackOrderLists;
	
	
	public BattleFieldData()
	{
		attackOrderLists = new List<AttackOrder>();
	}
	
	public void addOrder(AttackOrder order){
		this.attackOrderLists.Add(order);
	}
}
