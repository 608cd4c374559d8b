/*
 * Holds the patch download and game server base addresses, set once by the static constructor.
 */
using UnityEngine;


public static class URLS
{
	public static bool		FORSALE = true;

	public static string	PATCHER_URL;

	public static string	GAMESERVER_URL;
	
	static URLS()
	{
        PATCHER_URL = "http://download.example/magictree/ReleasePatchFiles_Android_GoogleGlobal_140D/";
   		GAMESERVER_URL = "http://gameserver.example/";
	}	
}
