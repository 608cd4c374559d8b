/*
 * Plain data record with two public integers, sid and type.
 */
using UnityEngine;

public class VillageGround {
	public int sid;
	public int type;
}
