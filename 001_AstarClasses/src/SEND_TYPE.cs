/*
 * Four send kinds numbered 1 to 4; default 0 matches none.
 */
using UnityEngine;

public enum SEND_TYPE
{
	GENERAL_SEND = 1,
	FREEGIFT_SEND = 2,
	BUYGIFT_SEND = 3,
	BUYGIFT_SEND_ADULT = 4
}
