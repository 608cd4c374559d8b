/*
 * Declares the news banner plugin contract: integer codes that come back as callback messages,
 * orientation and position codes for init, and the lifecycle operations a platform class
 * implements, as the Android one does by forwarding each call to a Java object.
 */
using System;
using UnityEngine;

public abstract class DRATADEXNewsBanner2PluginInterface : DRATADEXCommonPluginInterface
{
	//Callback String
	public const int POST_NEWSBANNER_CPI_SUCCESS = 0;
	/// <summary>
	/// Equal to POST_NEWSBANNER_CPI_SUCCESS, so the two cannot be told apart by value, and a switch
	/// may list only one of them.
	/// </summary>
	public const int POST_NEWSBANNER_SUCCESS_READY = 0;
	public const int POST_NEWSBANNER_OPEN = 1;
	public const int POST_NEWSBANNER_CLOSE = 2;
	public const int POST_NEWSBANNER_FAIL_HTTP_ERROR = -1;
	public const int POST_NEWSBANNER_FAIL_CONNECT_ERROR = -2;
	public const int POST_NEWSBANNER_FAIL_BACKOFFICE = -3;
	public const int POST_NEWSBANNER_FAIL_NO_BANNER = -4;
	public const int POST_NEWSBANNER_FAIL_NO_HUBUID = -5;
	
	//Orientation
	public const int NEWSBANNER_ORIENTATION_0 = 1; //ORIENTATION_0
	/// <summary>
	/// Orientation codes do not follow degree order: 180 is 2 and 90 is 3.
	/// </summary>
	public const int NEWSBANNER_ORIENTATION_180 = 2;//ORIENTATION_180	
	public const int NEWSBANNER_ORIENTATION_90 = 3;//ORIENTATION_90
	public const int NEWSBANNER_ORIENTATION_270 = 4;//ORIENTATION_270
	
	//Position 
	public const int NewsBannerPosition_CeilingCenter	= 1;
	public const int NewsBannerPosition_GroundCenter		= 2;
	public const int NewsBannerPosition_TopRight			= 3;
	public const int NewsBannerPosition_TopLeft			= 4;
	
	public abstract void init(int orientation, int position, int offsetVal);
	
	public abstract void setNotifier(string unityObjName, string unityFuncName);
	
	public abstract void setCPINotifier(string unityObjName, string unityFuncName);
	
	public abstract void setHubUID(string uid);
	
	public abstract void show();
	
	public abstract void hide();
	
	public abstract void destroy();
	
	public abstract void rotate(int orientation);
	
	public abstract void suspend();
	
	public abstract void resume();
	
	public abstract String getVersion();
}
