using UnityEngine;
using System.Collections.Generic;

public static class RequestInterface {

	public static Dictionary<string,TodoInvenItem> todoSeqCheckList = new Dictionary<string, TodoInvenItem>();

	/// <summary>
	/// Calls the three-argument Request overload, with URLS.PATCHER_URL as the base and
	/// "Notice.txt" as the target. The form is created but gets no fields, so the request carries
	/// no parameters.
	/// </summary>
	public static ServerReply Req_NoticeMsgs() {		
		// The same guard opens every method. A null return means no request was issued, and
		// callers have to handle that before reading the reply.
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		return NetworkHandler.instance.Request( URLS.PATCHER_URL, "Notice.txt", frmSvrRsp );
	}
	
	/// <summary>
	/// Sends only clinfo=1 to ReqCurTick.php. There is no id field, so any identification must come
	/// from whatever NetworkHandler attaches itself.
	/// </summary>
	public static ServerReply Req_RefreshCurrentTick() {		
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		// clinfo is sent as the constant 1 here and in many methods below; Req_BuyItemBag is the
		// one place that can send another value.
		frmSvrRsp.AddField( "clinfo", 1 );
		return NetworkHandler.instance.Request( "ReqCurTick.php", frmSvrRsp );
	}
	
	/// <summary>
	/// Builds no form here: the account string goes straight to NetworkHandler.ConnectLogin, and
	/// its ServerReply is returned unchanged.
	/// </summary>
	public static ServerReply Req_Login( string account ) {		
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		return NetworkHandler.instance.ConnectLogin( account );
	}

	/// <summary>
	/// Passes all seven arguments to ConnectLoginHub unchanged and in the same order. Any
	/// validation of uid, did or the key string happens there, not here.
	/// </summary>
	public static ServerReply Req_LoginHub( int uid, int did, string skey, string udid, string macaddress, int type, string deviceName ) {		
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		return NetworkHandler.instance.ConnectLoginHub( uid, did, skey, udid, macaddress, type, deviceName );
	}

	/// <summary>
	/// Sends the cid under "ownercid" through the plain Request. Req_VillageAvatar sends the same
	/// field, but through RequestZipped and to a different script.
	/// </summary>
	public static ServerReply Req_Avatar( int cid ) {		
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "ownercid", cid );
		return NetworkHandler.instance.Request( "ReqAvatar.php", frmSvrRsp );
	}	
	
	/// <summary>
	/// Req_MyAccountInfo and Req_MyAccountInfo2 build identical forms (clinfo=1) and differ only in
	/// the script they target.
	/// </summary>
	public static ServerReply Req_MyAccountInfo() {		
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "clinfo", 1 );
		return NetworkHandler.instance.Request( "ReqMyAccountInfo.php", frmSvrRsp );
	}

	public static ServerReply Req_MyAccountInfo2() {		
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "clinfo", 1 );
		return NetworkHandler.instance.Request( "ReqMyAccountInfo2.php", frmSvrRsp );
	}
	
	/// <summary>
	/// The owner id is passed explicitly, so this works before any village is loaded; it does not
	/// touch VillageObjectManager.
	/// </summary>
	public static ServerReply Req_VillageList( int ownercid ) {		
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "ownercid", ownercid );
		return NetworkHandler.instance.Request( "ReqVillageList.php", frmSvrRsp );
	}
	
	/// <summary>
	/// The argument vilsid is sent under the field name "vid". The reply goes through
	/// RequestZipped, unlike most single-object actions.
	/// </summary>
	public static ServerReply Req_VillageObjs( int vilsid ) {		
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "vid", vilsid );
		return NetworkHandler.instance.RequestZipped( "ReqVillageObjs.php", frmSvrRsp );
	}
	
	public static ServerReply Req_CreateObjIntoVillage( GeneralItem item, int x, int y, int r, TodoInvenItem todoInvenItem, int todoIndex ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		// Without a loaded village there is no LoadedVillSid to send, so the method returns null
		// without even logging a warning.
		if( VillageObjectManager.instance.Loaded == false )
			return null;
		
		int iid = item.iid;
		// invSpace mapping: Market becomes 0, Store becomes 2, and any other space falls through
		// to 1. For example, an item with space Store and iid 57 is sent as from=2, iid=57.
		int invSpace;
		if( item.space == InvSpace.Market ) {
			invSpace = 0;
		} else if( item.space == InvSpace.Store ) {
			invSpace = 2;
		} else {
			invSpace = 1;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "vid", VillageObjectManager.instance.LoadedVillSid );
		frmSvrRsp.AddField( "iid", iid );
		frmSvrRsp.AddField( "x", x );
		// The grid y argument is sent under the field name "z", the same as every other position
		// request in this class.
		frmSvrRsp.AddField( "z", y );
		frmSvrRsp.AddField( "r", r );
		frmSvrRsp.AddField( "from", invSpace );
		if( todoInvenItem != null ) {
			Debug.LogWarning( "Req_CreateObjIntoVillage : use TodoInvenItem" );
			frmSvrRsp.AddField( "tid", todoInvenItem.info.tid );
			frmSvrRsp.AddField( "todoid", todoInvenItem.todoid );
			frmSvrRsp.AddField( "tsid", todoIndex );
			frmSvrRsp.AddField( "seq", todoInvenItem.info.seq( todoIndex ) );
		} else {
			Debug.LogWarning( "Req_CreateObjIntoVillage : Nouse TodoInvenItem is Null" );
		}
		frmSvrRsp.AddField( "clinfo", 1 );

		//default
		string reqTarget = "ReqObjCreate.php";
		// The default is ReqObjCreate.php. Building overrides it to ReqBldCreate.php, and
		// Decoration or FunctionalityDeco override it to ReqDecCreate.php. Since item.type holds
		// one value, at most one override applies.
		if( item.type == MainType.Building )
		    reqTarget = "ReqBldCreate.php";

		if( item.type == MainType.Decoration || item.type == MainType.FunctionalityDeco ) {
		    Debug.Log("Create Deco item iid = " + item.iid + " Name = " + item.name);
			reqTarget = "ReqDecCreate.php";
		}
		
		return NetworkHandler.instance.Request( reqTarget, frmSvrRsp );
	}
	
	/// <summary>
	/// Moves an existing object; the object is identified by vo.obj_stat.objid in the loaded
	/// village.
	/// </summary>
	public static ServerReply Req_ObjMove( VilObject vo, Vector2 gridpos, int r ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		if( VillageObjectManager.instance.Loaded == false )
			return null;
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "objid", vo.obj_stat.objid );
		frmSvrRsp.AddField( "vid", VillageObjectManager.instance.LoadedVillSid );
		// The int casts truncate toward zero, so a gridpos of (3.7, -1.2) is sent as x=3, z=-1.
		// Callers should pass whole grid cells.
		frmSvrRsp.AddField( "x", (int)gridpos.x );
		frmSvrRsp.AddField( "z", (int)gridpos.y );
		frmSvrRsp.AddField( "r", r );
		return NetworkHandler.instance.Request( "ReqObjMove.php", frmSvrRsp );
	}

	/// <summary>
	/// Sends many moves at once. ojct and the data string are forwarded as given, and this method
	/// neither checks nor builds the data's format.
	/// </summary>
	public static ServerReply Req_ObjMoves( int ojct, string data ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		if( VillageObjectManager.instance.Loaded == false )
			return null;
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "vid", VillageObjectManager.instance.LoadedVillSid );
		frmSvrRsp.AddField( "ojct", ojct );
		frmSvrRsp.AddField( "objs", data );
		return NetworkHandler.instance.Request( "ReqObjMoves.php", frmSvrRsp );
	}

	/// <summary>
	/// Same form as Req_ObjMove, except that the object id goes under "osid" instead of "objid" and
	/// the target is ReqMonsterMove.php.
	/// </summary>
	public static ServerReply Req_MonsterMove( VilObject vo, Vector2 gridpos, int r ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		if( VillageObjectManager.instance.Loaded == false )
			return null;
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "osid", vo.obj_stat.objid );
		frmSvrRsp.AddField( "vid", VillageObjectManager.instance.LoadedVillSid );
		frmSvrRsp.AddField( "x", (int)gridpos.x );
		frmSvrRsp.AddField( "z", (int)gridpos.y );
		frmSvrRsp.AddField( "r", r );
		return NetworkHandler.instance.Request( "ReqMonsterMove.php", frmSvrRsp );
	}
	
	public static ServerReply Req_ObjRevive( VilObject vo, TodoInvenItem todoInvenItem, int todoIndex ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		if( VillageObjectManager.instance.Loaded == false )
			return null;
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "objid", vo.obj_stat.objid );
		frmSvrRsp.AddField( "vid", VillageObjectManager.instance.LoadedVillSid );
		// This IsMyVillage test recurs in the village actions below: "fid" is present exactly when
		// acting in someone else's village.
		if( VillageObjectManager.instance.IsMyVillage == false ) {
			frmSvrRsp.AddField( "fid", VillageObjectManager.instance.VillageOwnerCid );
		}
		frmSvrRsp.AddField( "iid", vo.obj_stat.iid );
		if( todoInvenItem != null ) { 
			frmSvrRsp.AddField( "tid", todoInvenItem.info.tid );
			frmSvrRsp.AddField( "todoid", todoInvenItem.todoid );
			frmSvrRsp.AddField( "tsid", todoIndex );
			frmSvrRsp.AddField( "seq", todoInvenItem.info.seq( todoIndex ) );
		}
		frmSvrRsp.AddField( "clinfo", 1 );
		return NetworkHandler.instance.Request( "ReqObjRevive.php", frmSvrRsp );
	}
	
	/// <summary>
	/// Works only in another player's village: it returns null in the player's own village, so
	/// "fid" is always sent.
	/// </summary>
	public static ServerReply Req_ObjPowder( VilObject vo ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		if( VillageObjectManager.instance.Loaded == false )
			return null;
		if( VillageObjectManager.instance.IsMyVillage == true )
			return null;
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "objid", vo.obj_stat.objid );
		frmSvrRsp.AddField( "vid", VillageObjectManager.instance.LoadedVillSid );
		frmSvrRsp.AddField( "fid", VillageObjectManager.instance.VillageOwnerCid );
		frmSvrRsp.AddField( "iid", vo.obj_stat.iid );
		frmSvrRsp.AddField( "clinfo", 1 );
		return NetworkHandler.instance.Request( "ReqObjPowder.php", frmSvrRsp );
	}
	
	public static ServerReply Req_ObjHarvest( VilObject vo, TodoInvenItem todoInvenItem, int todoIndex ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		if( VillageObjectManager.instance.Loaded == false )
			return null;
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "objid", vo.obj_stat.objid );
		frmSvrRsp.AddField( "vid", VillageObjectManager.instance.LoadedVillSid );
		frmSvrRsp.AddField( "iid", vo.obj_stat.iid );
		if( VillageObjectManager.instance.IsMyVillage == false ) {
			frmSvrRsp.AddField( "fid", VillageObjectManager.instance.VillageOwnerCid );
		}
		if( todoInvenItem != null ) { 
			frmSvrRsp.AddField( "tid", todoInvenItem.info.tid );
			frmSvrRsp.AddField( "todoid", todoInvenItem.todoid );
			frmSvrRsp.AddField( "tsid", todoIndex );
			frmSvrRsp.AddField( "seq", todoInvenItem.info.seq( todoIndex ) );
		}
		frmSvrRsp.AddField( "clinfo", 1 );
		return NetworkHandler.instance.Request( "ReqObjHarvest.php", frmSvrRsp );
	}
	
	/// <summary>
	/// Grow builds the same form as harvest; only the target script differs.
	/// </summary>
	public static ServerReply Req_ObjGrow( VilObject vo, TodoInvenItem todoInvenItem, int todoIndex ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		if( VillageObjectManager.instance.Loaded == false )
			return null;
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "objid", vo.obj_stat.objid );
		frmSvrRsp.AddField( "vid", VillageObjectManager.instance.LoadedVillSid );
		frmSvrRsp.AddField( "iid", vo.obj_stat.iid );
		if( VillageObjectManager.instance.IsMyVillage == false ) {
			frmSvrRsp.AddField( "fid", VillageObjectManager.instance.VillageOwnerCid );
		}
		if( todoInvenItem != null ) {
			frmSvrRsp.AddField( "tid", todoInvenItem.info.tid );
			frmSvrRsp.AddField( "todoid", todoInvenItem.todoid );
			frmSvrRsp.AddField( "tsid", todoIndex );
			frmSvrRsp.AddField( "seq", todoInvenItem.info.seq( todoIndex ) );
		}
		frmSvrRsp.AddField( "clinfo", 1 );
		return NetworkHandler.instance.Request( "ReqObjGrow.php", frmSvrRsp );
	}
	
	/// <summary>
	/// Clean builds the same form as harvest and grow, sent to ReqObjClean.php.
	/// </summary>
	public static ServerReply Req_ObjClean( VilObject vo, TodoInvenItem todoInvenItem, int todoIndex ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		if( VillageObjectManager.instance.Loaded == false )
			return null;
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "objid", vo.obj_stat.objid );
		frmSvrRsp.AddField( "vid", VillageObjectManager.instance.LoadedVillSid );
		frmSvrRsp.AddField( "iid", vo.obj_stat.iid );
		if( VillageObjectManager.instance.IsMyVillage == false ) {
			frmSvrRsp.AddField( "fid", VillageObjectManager.instance.VillageOwnerCid );
		}
		if( todoInvenItem != null ) {
			frmSvrRsp.AddField( "tid", todoInvenItem.info.tid );
			frmSvrRsp.AddField( "todoid", todoInvenItem.todoid );
			frmSvrRsp.AddField( "tsid", todoIndex );
			frmSvrRsp.AddField( "seq", todoInvenItem.info.seq( todoIndex ) );
		}
		frmSvrRsp.AddField( "clinfo", 1 );
		return NetworkHandler.instance.Request( "ReqObjClean.php", frmSvrRsp );
	}
	
	/// <summary>
	/// Destroy uses the same fields again. Only the chosen script tells these object actions apart
	/// on the server side.
	/// </summary>
	public static ServerReply Req_ObjDestroy( VilObject vo, TodoInvenItem todoInvenItem, int todoIndex ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		if( VillageObjectManager.instance.Loaded == false )
			return null;
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "objid", vo.obj_stat.objid );
		frmSvrRsp.AddField( "vid", VillageObjectManager.instance.LoadedVillSid );
		frmSvrRsp.AddField( "iid", vo.obj_stat.iid );
		if( VillageObjectManager.instance.IsMyVillage == false ) {
			frmSvrRsp.AddField( "fid", VillageObjectManager.instance.VillageOwnerCid );
		}
		if( todoInvenItem != null ) {
			frmSvrRsp.AddField( "tid", todoInvenItem.info.tid );
			frmSvrRsp.AddField( "todoid", todoInvenItem.todoid );
			frmSvrRsp.AddField( "tsid", todoIndex );
			frmSvrRsp.AddField( "seq", todoInvenItem.info.seq( todoIndex ) );
		}
		frmSvrRsp.AddField( "clinfo", 1 );
		return NetworkHandler.instance.Request( "ReqObjDestroy.php", frmSvrRsp );
	}
	
	public static ServerReply Req_BldWork( VilObject vo ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		if( VillageObjectManager.instance.Loaded == false )
			return null;
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "objid", vo.obj_stat.objid );
		frmSvrRsp.AddField( "vid", VillageObjectManager.instance.LoadedVillSid );
		frmSvrRsp.AddField( "clinfo", 1 );
		return NetworkHandler.instance.Request( "ReqBldWork.php", frmSvrRsp );
	}
	
	public static ServerReply Req_BldComplete( VilObject vo, TodoInvenItem todoInvenItem, int todoIndex ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		if( VillageObjectManager.instance.Loaded == false )
			return null;
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "objid", vo.obj_stat.objid );
		frmSvrRsp.AddField( "vid", VillageObjectManager.instance.LoadedVillSid );
		frmSvrRsp.AddField( "clinfo", 1 );
		if( todoInvenItem != null ) { 
			frmSvrRsp.AddField( "tid", todoInvenItem.info.tid );
			frmSvrRsp.AddField( "todoid", todoInvenItem.todoid );
			frmSvrRsp.AddField( "tsid", todoIndex );
			frmSvrRsp.AddField( "seq", todoInvenItem.info.seq( todoIndex ) );
		}
		return NetworkHandler.instance.Request( "ReqBldComplete.php", frmSvrRsp );
	}
	
	public static ServerReply Req_DecUse( VilObject vo ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		if( VillageObjectManager.instance.Loaded == false )
			return null;
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "vid", VillageObjectManager.instance.LoadedVillSid );
		frmSvrRsp.AddField( "objid", vo.obj_stat.objid );
		frmSvrRsp.AddField( "iid", vo.obj_stat.iid );

		if( VillageObjectManager.instance.IsMyVillage == false ) {
			frmSvrRsp.AddField( "fid", VillageObjectManager.instance.VillageOwnerCid );
		}

		frmSvrRsp.AddField( "clinfo", 1 );
		return NetworkHandler.instance.Request( "ReqDecUse.php", frmSvrRsp );
	}

	/// <summary>
	/// Takes both ids as arguments and has no Loaded check, so it can fetch obstacles for a village
	/// that is not loaded yet. The reply is zipped.
	/// </summary>
	public static ServerReply Req_ObstacleList( int vilsid, int ownercid ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "vid", vilsid );
		frmSvrRsp.AddField( "ownercid", ownercid );
		return NetworkHandler.instance.RequestZipped( "ReqObstacleList.php", frmSvrRsp );
	}

	public static ServerReply Req_ObstacleAct( VilObject vo, TodoInvenItem todoInvenItem, int todoIndex ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		if( VillageObjectManager.instance.Loaded == false )
			return null;
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "vid", VillageObjectManager.instance.LoadedVillSid );
		frmSvrRsp.AddField( "osid", vo.obj_stat.objid );
		if( VillageObjectManager.instance.IsMyVillage == false ) {
			frmSvrRsp.AddField( "fid", VillageObjectManager.instance.VillageOwnerCid );
		}
		if( todoInvenItem != null ) { 
			frmSvrRsp.AddField( "tid", todoInvenItem.info.tid );
			frmSvrRsp.AddField( "todoid", todoInvenItem.todoid );
			frmSvrRsp.AddField( "tsid", todoIndex );
			frmSvrRsp.AddField( "seq", todoInvenItem.info.seq( todoIndex ) );
		}
		frmSvrRsp.AddField( "clinfo", 1 );
		return NetworkHandler.instance.Request( "ReqObstacleAct.php", frmSvrRsp );
	}

	/// <summary>
	/// Same form as Req_ObstacleAct, sent to ReqMonsterAct.php.
	/// </summary>
	public static ServerReply Req_MonsterAct( VilObject vo, TodoInvenItem todoInvenItem, int todoIndex ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		if( VillageObjectManager.instance.Loaded == false )
			return null;
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "vid", VillageObjectManager.instance.LoadedVillSid );
		frmSvrRsp.AddField( "osid", vo.obj_stat.objid );
		if( VillageObjectManager.instance.IsMyVillage == false ) {
			frmSvrRsp.AddField( "fid", VillageObjectManager.instance.VillageOwnerCid );
		}

		if( todoInvenItem != null ) { 
			frmSvrRsp.AddField( "tid", todoInvenItem.info.tid );
			frmSvrRsp.AddField( "todoid", todoInvenItem.todoid );
			frmSvrRsp.AddField( "tsid", todoIndex );
			frmSvrRsp.AddField( "seq", todoInvenItem.info.seq( todoIndex ) );
		}
		frmSvrRsp.AddField( "clinfo", 1 );
		return NetworkHandler.instance.Request( "ReqMonsterAct.php", frmSvrRsp );
	}
	
	/// <summary>
	/// Passes a null form to RequestZipped, so no parameters are sent.
	/// </summary>
	public static ServerReply Req_MyAllInventory() {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		return NetworkHandler.instance.RequestZipped( "ReqMyAllInventory.php", null );
	}	
	
	/// <summary>
	/// Sends ownercid to ReqVillageAvatar.php through RequestZipped; compare the unzipped
	/// Req_Avatar.
	/// </summary>
	public static ServerReply Req_VillageAvatar( int cid ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "ownercid", cid );
		return NetworkHandler.instance.RequestZipped( "ReqVillageAvatar.php", frmSvrRsp );
	}
	
	/// <summary>
	/// Sends both the owner cid and the village id, as "ownercid" and "vid", for one village's
	/// data.
	/// </summary>
	public static ServerReply Req_VillageDataList( int cid, int vid ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "ownercid", cid );
		frmSvrRsp.AddField( "vid", vid );
		return NetworkHandler.instance.RequestZipped( "ReqVillageDataList.php", frmSvrRsp );
	}
	
	/// <summary>
	/// Req_MyMagics, Req_MyCollections, Req_MyBags and Req_MyClothes each pass a null form to
	/// RequestZipped and differ only in the script.
	/// </summary>
	public static ServerReply Req_MyMagics() {		
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		return NetworkHandler.instance.RequestZipped( "ReqMyMagics.php", null );
	}
	
	public static ServerReply Req_MyCollections() {		
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		return NetworkHandler.instance.RequestZipped( "ReqMyCollections.php", null );
	}
	
	public static ServerReply Req_MyBags() {		
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		return NetworkHandler.instance.RequestZipped( "ReqMyBags.php", null );
	}	
	
	public static ServerReply Req_MyClothes() {		
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		return NetworkHandler.instance.RequestZipped( "ReqMyClothes.php", null );
	}	
	
	/// <summary>
	/// The three ids are sent as seed1, seed2 and seed3 in argument order, with no clinfo.
	/// </summary>
	public static ServerReply Req_RunMix( int iid1, int iid2, int iid3 ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "seed1", iid1 );
		frmSvrRsp.AddField( "seed2", iid2 );
		frmSvrRsp.AddField( "seed3", iid3 );
		return NetworkHandler.instance.Request( "ReqRunMix.php", frmSvrRsp );
	}
	
	/// <summary>
	/// Despite the method's name, the target script is ReqRunCollection.php, and the id is sent
	/// under "collectionid" with clinfo=1.
	/// </summary>
	public static ServerReply Req_RunTrade( int collectionid ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "collectionid", collectionid );
		frmSvrRsp.AddField( "clinfo", 1 );
		return NetworkHandler.instance.Request( "ReqRunCollection.php", frmSvrRsp );
	}
	
	/// <summary>
	/// iid goes under "itemid" and count under "cnt". Neither value is range-checked here, so zero
	/// or negative counts reach the server as given.
	/// </summary>
	public static ServerReply Req_SellItemBag( int iid, int count ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "itemid", iid );
		frmSvrRsp.AddField( "cnt", count );
		frmSvrRsp.AddField( "clinfo", 1 );
		return NetworkHandler.instance.Request( "ReqSellItemBag.php", frmSvrRsp );
	}
	
	/// <summary>
	/// Sells a placed object. It reads LoadedVillSid but, unlike the object actions above, has no
	/// Loaded check.
	/// </summary>
	public static ServerReply Req_SellItemField( VilObject vo ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "objid", vo.obj_stat.objid );
		frmSvrRsp.AddField( "vid", VillageObjectManager.instance.LoadedVillSid );
		frmSvrRsp.AddField( "iid", vo.obj_stat.iid );
		frmSvrRsp.AddField( "clinfo", 1 );
		return NetworkHandler.instance.Request( "ReqSellItemField.php", frmSvrRsp );
	}
	
	/// <summary>
	/// The no-argument overload fills ownercid with NetworkHandler.instance.CID, the player's own
	/// cid; the overload below accepts any cid.
	/// </summary>
	public static ServerReply Req_WishGet() {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "ownercid", NetworkHandler.instance.CID );
		return NetworkHandler.instance.Request( "ReqWishGet.php", frmSvrRsp );
	}

	public static ServerReply Req_WishGet( int cid ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "ownercid", cid );
		return NetworkHandler.instance.Request( "ReqWishGet.php", frmSvrRsp );
	}
		
	/// <summary>
	/// slotnum is sent as "sidx" next to the item id.
	/// </summary>
	public static ServerReply Req_WishSet( int slotnum, int iid ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "sidx", slotnum );
		frmSvrRsp.AddField( "iid", iid );
		return NetworkHandler.instance.Request( "ReqWishSet.php", frmSvrRsp );
	}
	
	/// <summary>
	/// Buys exactly one unit. Category 8 sends clinfo=3 and every other category sends 1, so cat=8,
	/// iid=120 gives mcategory=8, itemid=120, count=1, clinfo=3.
	/// </summary>
	public static ServerReply Req_BuyItemBag( int cat, int iid ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "mcategory", cat );
		frmSvrRsp.AddField( "itemid", iid );
		frmSvrRsp.AddField( "count", 1 );
		if( cat == 8 ) {
			frmSvrRsp.AddField( "clinfo", 3 );
		} else {
			frmSvrRsp.AddField( "clinfo", 1 );
		}
		return NetworkHandler.instance.Request( "ReqBuyItemBag.php", frmSvrRsp );
	}
	
	/// <summary>
	/// This overload takes the count and always sends clinfo=1, including for category 8, unlike
	/// the one-unit overload above.
	/// </summary>
	public static ServerReply Req_BuyItemBag( int cat, int iid, int count ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "mcategory", cat );
		frmSvrRsp.AddField( "itemid", iid );
		frmSvrRsp.AddField( "count", count );
		frmSvrRsp.AddField( "clinfo", 1 );
		return NetworkHandler.instance.Request( "ReqBuyItemBag.php", frmSvrRsp );
	}
	
	/// <summary>
	/// Req_TutorialSet and Req_TutorialComplete both send the tutorial index as "tutoidx" and
	/// differ only in target.
	/// </summary>
	public static ServerReply Req_TutorialSet( int tuto_id ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "tutoidx", tuto_id );
		return NetworkHandler.instance.Request( "ReqTutorialSet.php", frmSvrRsp );
	}
	
	public static ServerReply Req_TutorialGet() {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		// The cast gives the null the type WWWForm so that it binds to the two-argument Request
		// overload.
		return NetworkHandler.instance.Request( "ReqTutorialGet.php", (WWWForm)null );
	}
	
	public static ServerReply Req_TutorialComplete( int tuto_id ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "tutoidx", tuto_id );
		return NetworkHandler.instance.Request( "ReqTutorialComplete.php", frmSvrRsp );
	}
	
	/// <summary>
	/// Every field is read from AvatarDataStore.SelectedAvatar and AccountDataStore.accountData,
	/// not from the argument. gender is sent as its int value, and ownercid is the player's CID.
	/// </summary>
	public static ServerReply Req_SetAvatar( AvatarData avatar ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		AvatarData avatarData = AvatarDataStore.SelectedAvatar;
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "ownercid", NetworkHandler.instance.CID );
		frmSvrRsp.AddField( "name", AccountDataStore.accountData.Name );
		frmSvrRsp.AddField( "sex", (int)avatarData.gender );
		frmSvrRsp.AddField( "hair", avatarData.hair );
		frmSvrRsp.AddField( "hair_opt", avatarData.hairOpt  );
		frmSvrRsp.AddField( "face", avatarData.face );
		frmSvrRsp.AddField( "face_opt", avatarData.faceOpt  );
		frmSvrRsp.AddField( "body", avatarData.body );
		frmSvrRsp.AddField( "acc1", avatarData.acc1 );
		frmSvrRsp.AddField( "acc2", avatarData.acc2 );
		frmSvrRsp.AddField( "hat", avatarData.hat );
		frmSvrRsp.AddField( "clinfo", 1 );
		return NetworkHandler.instance.Request( "ReqSetAvatar.php", frmSvrRsp );
	}
	
	/// <summary>
	/// Sends the hair type and option as "hair" and "hair_opt"; the face method below follows the
	/// same layout with "face" and "face_opt".
	/// </summary>
	public static ServerReply Req_AvatarChangeHair( int hairType, int hairOpt ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "hair", hairType );
		frmSvrRsp.AddField( "hair_opt", hairOpt );
		frmSvrRsp.AddField( "clinfo", 1 );
		return NetworkHandler.instance.Request( "ReqAvatarChangeHair.php", frmSvrRsp );
	}
	
	public static ServerReply Req_AvatarChangeFace( int faceType, int faceOpt ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "face", faceType );
		frmSvrRsp.AddField( "face_opt", faceOpt );
		frmSvrRsp.AddField( "clinfo", 1 );
		return NetworkHandler.instance.Request( "ReqAvatarChangeFace.php", frmSvrRsp );
	}
	
	/// <summary>
	/// The object id is a string here, while vid comes from the loaded village with no Loaded
	/// check.
	/// </summary>
	public static ServerReply Req_BldCondition( string objid ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "vid", VillageObjectManager.instance.LoadedVillSid );
		frmSvrRsp.AddField( "objid", objid );
		return NetworkHandler.instance.Request( "ReqBldCondition.php", frmSvrRsp );
	}	
	
	/// <summary>
	/// Friend titles come back zipped, while Req_FriFollow below asks the plain Request with a null
	/// form.
	/// </summary>
	public static ServerReply Req_FriTitles() {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}

		return NetworkHandler.instance.RequestZipped( "ReqFriTitles.php", null );
	}	

	public static ServerReply Req_FriFollow() {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}

		return NetworkHandler.instance.Request( "ReqFriFollow.php", (WWWForm)null );
	}	
	
	/// <summary>
	/// The keyword is sent unmodified as "searchKey", so an empty string is sent as an empty field.
	/// </summary>
	public static ServerReply Req_FriSearch( string keyword ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "searchKey", keyword );
		return NetworkHandler.instance.Request( "ReqFriSearch.php", frmSvrRsp );
	}
	
	/// <summary>
	/// Req_FriAdd and Req_FriDelete both send the other player's cid as "friendid" and differ only
	/// in the script.
	/// </summary>
	public static ServerReply Req_FriAdd( int cid ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "friendid", cid );
		return NetworkHandler.instance.Request( "ReqFriAdd.php", frmSvrRsp );
	}
	
	public static ServerReply Req_FriDelete( int cid ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "friendid", cid );
		return NetworkHandler.instance.Request( "ReqFriDelete.php", frmSvrRsp );
	}

	/// <summary>
	/// Food and box use both send the item id as "itemid" with clinfo=1.
	/// </summary>
	public static ServerReply Req_ItemFoodUse( int iid ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "itemid", iid );
		frmSvrRsp.AddField( "clinfo", 1 );
		return NetworkHandler.instance.Request( "ReqItemFoodUse.php", frmSvrRsp );
	}

	public static ServerReply Req_ItemBoxUse( int iid ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "itemid", iid );
		frmSvrRsp.AddField( "clinfo", 1 );
		return NetworkHandler.instance.Request( "ReqItemBoxUse.php", frmSvrRsp );
	}
	
	/// <summary>
	/// The friend's cid and village id are passed in explicitly, so this does not depend on which
	/// village is loaded.
	/// </summary>
	public static ServerReply Req_FrvInfo( int friendid, int fvid ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();		
		frmSvrRsp.AddField( "friendid", friendid );
		frmSvrRsp.AddField( "fvid", fvid );
		return NetworkHandler.instance.Request( "ReqFrvInfo.php", frmSvrRsp );
	}

	/// <summary>
	/// Lists friend actions for the loaded village. The owner's cid is added as "fid" only when
	/// visiting, and the reply is zipped.
	/// </summary>
	public static ServerReply Req_FractList() {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "vid", VillageObjectManager.instance.LoadedVillSid );
		if( VillageObjectManager.instance.IsMyVillage == false ) {
			frmSvrRsp.AddField( "fid", VillageObjectManager.instance.VillageOwnerCid );
		}
		
		return NetworkHandler.instance.RequestZipped( "ReqFractList.php", frmSvrRsp );
	}


	/// <summary>
	/// Refused, with a warning and null, outside the player's own village. All four action fields
	/// come from the FriendActs member of the list.
	/// </summary>
	public static ServerReply Req_FractAction( FriendActList fractList ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		if( VillageObjectManager.instance.IsMyVillage == false ) {
			Debug.LogWarning( "Req_FractAction is meaningless!!! in friendvillage" );
			return null;
		}		
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "vid", VillageObjectManager.instance.LoadedVillSid );
		frmSvrRsp.AddField( "friendid", fractList.FriendActs.friendid );
		frmSvrRsp.AddField( "aqid", fractList.FriendActs.aqid );
		frmSvrRsp.AddField( "sidx", fractList.FriendActs.sidx );
		frmSvrRsp.AddField( "cnt", fractList.FriendActs.cnt );
		return NetworkHandler.instance.Request( "ReqFractAction.php", frmSvrRsp );
	}
	
	/// <summary>
	/// Same guard and same fields as Req_FractAction, sent to ReqFractCancel.php.
	/// </summary>
	public static ServerReply Req_FractCancel( FriendActList fractList ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}

		if( VillageObjectManager.instance.IsMyVillage == false ) {
			Debug.LogWarning( "Req_FractCancel is meaningless!!! in friendvillage" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "vid", VillageObjectManager.instance.LoadedVillSid );
		frmSvrRsp.AddField( "friendid", fractList.FriendActs.friendid );
		frmSvrRsp.AddField( "aqid", fractList.FriendActs.aqid );
		frmSvrRsp.AddField( "sidx", fractList.FriendActs.sidx );
		frmSvrRsp.AddField( "cnt", fractList.FriendActs.cnt );
		return NetworkHandler.instance.Request( "ReqFractCancel.php", frmSvrRsp );
	}
	
	public static ServerReply Req_UnlockMarketList() {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		return NetworkHandler.instance.Request( "ReqUnlockMarketList.php", (WWWForm)null );
	}		
	
	/// <summary>
	/// Sends the item id and the star value, then logs both before adding clinfo.
	/// </summary>
	public static ServerReply Req_UnlockMarketItem( int iid, int star ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}

		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "itemid", iid );
		frmSvrRsp.AddField( "star", star );
		Debug.Log("itemid : " + iid + "star : " + star);
		frmSvrRsp.AddField( "clinfo", 1 );
		return NetworkHandler.instance.Request( "ReqUnlockMarketItem.php", frmSvrRsp );
	}
		
		
	public static ServerReply Req_TodoStart( int todoid ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "todoid", todoid );
		return NetworkHandler.instance.Request( "ReqTodoStart.php", frmSvrRsp );
	}

	public static ServerReply Req_TodoProgress( TodoInvenItem tInvenItem, int tvIndex ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}

		// A duplicate tid is logged as an error and null is returned before anything changes. If
		// tid "A" was registered by an earlier call, a second call for "A" sends nothing.
		if( todoSeqCheckList.ContainsKey( tInvenItem.info.tid ) ) {
			Debug.LogError( "What the fucking situation! -_-b  todoid : " + tInvenItem.info.tid );
			return null;
		}

		// The item's CompleteReported flag is cleared and the item registered before the request
		// is built, so both are in place even if Request later fails.
		tInvenItem.CompleteReported = false;
		todoSeqCheckList.Add( tInvenItem.info.tid, tInvenItem );
		Debug.LogWarning(  "Req_TodoProgress   :   " + tInvenItem.info.tid );

		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "tid", tInvenItem.info.tid );
		frmSvrRsp.AddField( "todoid", tInvenItem.todoid );
		frmSvrRsp.AddField( "tsid", tvIndex );
		frmSvrRsp.AddField( "tval", tInvenItem.info.tv( tvIndex ) );
		frmSvrRsp.AddField( "seq", tInvenItem.info.seq( tvIndex ) );
		return NetworkHandler.instance.Request( "ReqTodoProgress.php", frmSvrRsp );
	}

	public static ServerReply Req_TodoList() {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		return NetworkHandler.instance.RequestZipped( "ReqTodoList.php", null );
	}

	public static ServerReply Req_TodoComplete( TodoInvenItem tInvenItem ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "tid", tInvenItem.info.tid );
		frmSvrRsp.AddField( "todoid", tInvenItem.todoid );
		frmSvrRsp.AddField( "clinfo", 1 );
		return NetworkHandler.instance.Request( "ReqTodoComplete.php", frmSvrRsp );
	}

	/// <summary>
	/// Unlocks one step, identified by tsid and its seq, at a star cost, with clinfo=1.
	/// </summary>
	public static ServerReply Req_TodoUnlock( TodoInvenItem tInvenItem, int tvIndex, int star ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "tid", tInvenItem.info.tid );
		frmSvrRsp.AddField( "todoid", tInvenItem.todoid );
		frmSvrRsp.AddField( "tsid", tvIndex );
		frmSvrRsp.AddField( "seq", tInvenItem.info.seq( tvIndex ) );
		frmSvrRsp.AddField( "star", star );
		frmSvrRsp.AddField( "clinfo", 1 );
		return NetworkHandler.instance.Request( "ReqTodoUnlock.php", frmSvrRsp );
	}	
	
	/// <summary>
	/// Registers an external id under the given type; the next method sends a similar id string
	/// under "extids" instead.
	/// </summary>
	public static ServerReply Req_MyExternalID( int type, string extid ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "type", type );
		frmSvrRsp.AddField( "extid", extid );
		return NetworkHandler.instance.Request( "ReqMyExternalID.php", frmSvrRsp );
	}
	
	public static ServerReply Req_FriExtList( int type, string extid ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "type", type );
		frmSvrRsp.AddField( "extids", extid );
		return NetworkHandler.instance.Request( "ReqFriExtList.php", frmSvrRsp );
	}
	
	/// <summary>
	/// Req_MsgList and Req_MsgList2 send the same sidx and lcnt values and differ only in the
	/// zipped script.
	/// </summary>
	public static ServerReply Req_MsgList( int sidx, int lcnt ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "sidx", sidx );
		frmSvrRsp.AddField( "lcnt", lcnt );
		return NetworkHandler.instance.RequestZipped( "ReqMsgList.php", frmSvrRsp );
	}	
	
	public static ServerReply Req_MsgList2( int sidx, int lcnt ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "sidx", sidx );
		frmSvrRsp.AddField( "lcnt", lcnt );
		return NetworkHandler.instance.RequestZipped( "ReqMsgList2.php", frmSvrRsp );
	}
	
	/// <summary>
	/// Sends a message with an attached item id and logs the text. Unlike Req_MsgSendGift, it sends
	/// no clinfo.
	/// </summary>
	public static ServerReply Req_MsgSend( int recvcid, int itemid, string msg ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "recvcid", recvcid );
		frmSvrRsp.AddField( "itemid", itemid );
		frmSvrRsp.AddField( "msg", msg );

		Debug.Log( "Send Msg = " + msg );
		return NetworkHandler.instance.Request( "ReqMsgSend.php", frmSvrRsp );
	}
	
	public static ServerReply Req_MsgDelete( long msgid ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		// WWWForm.AddField has string and int overloads, and a long has no implicit conversion to
		// int, so the id is sent as its decimal string, 5000000000 as "5000000000".
		frmSvrRsp.AddField( "msgid", string.Format( "{0}", msgid ) );
		return NetworkHandler.instance.Request( "ReqMsgDelete.php", frmSvrRsp );
	}	
	
	/// <summary>
	/// Same long-to-string handling for msgid, plus the item id to receive as an int field.
	/// </summary>
	public static ServerReply Req_MsgRecvItem( long msgid, int iid ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "msgid", string.Format( "{0}", msgid ) );
		frmSvrRsp.AddField( "itemid", iid );
		return NetworkHandler.instance.Request( "ReqMsgRecvItem.php", frmSvrRsp );
	}	
	
	public static ServerReply Req_MsgFreeGift( int iid ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		// Here an int item id is also formatted to its decimal string before being added.
		frmSvrRsp.AddField( "itemid", string.Format( "{0}", iid ) );
		return NetworkHandler.instance.Request( "ReqMsgFreeGift.php", frmSvrRsp );
	}

	/// <summary>
	/// Forwards the caller's day string and offset as "today" and "off" without parsing them.
	/// </summary>
	public static ServerReply Req_DayBonusGet( string today, int off ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "today", today );
		frmSvrRsp.AddField( "off", off );
		return NetworkHandler.instance.Request( "ReqDayBonusGet.php", frmSvrRsp );
	}

	/// <summary>
	/// Sends the current uid, the new uid and a name together with clinfo=1.
	/// </summary>
	public static ServerReply Req_LoginChangeHub( string cur_uid, string new_uid, string name ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "cur_uid", cur_uid );
		frmSvrRsp.AddField( "new_uid", new_uid );
		frmSvrRsp.AddField( "name", name );
		frmSvrRsp.AddField( "clinfo", 1 );
		return NetworkHandler.instance.Request( "ReqLoginChangeHub.php", frmSvrRsp );
	}
	
	/// <summary>
	/// The uid string is forwarded as "uid" without any check.
	/// </summary>
	public static ServerReply Req_DataUid( string uid ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "uid", uid );
		return NetworkHandler.instance.Request( "ReqDataUid.php", frmSvrRsp );
	}	
	
	/// <summary>
	/// Fetches achievements with a null form; Req_AchieveComplete sends the achievement id with the
	/// caller's current value as "cur".
	/// </summary>
	public static ServerReply Req_AchieveList() {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		return NetworkHandler.instance.Request( "ReqAchieveList.php", (WWWForm)null );
	}	
	
	public static ServerReply Req_AchieveComplete( int acid, int cur ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();

		frmSvrRsp.AddField( "acid", acid );
		frmSvrRsp.AddField( "cur", cur );
		return NetworkHandler.instance.Request( "ReqAchieveComplete.php", frmSvrRsp );
	}

	/// <summary>
	/// msgid arrives already as a string here, unlike the long taken by Req_MsgDelete.
	/// </summary>
	public static ServerReply Req_MsgRead( string msgid ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "msgid", msgid );
		return NetworkHandler.instance.Request( "ReqMsgRead.php", frmSvrRsp );
	}

	/// <summary>
	/// The device token is sent as "dt" unchanged.
	/// </summary>
	public static ServerReply Req_LoginChangeDT( string DeviceToken ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "dt", DeviceToken );
		return NetworkHandler.instance.Request( "ReqLoginChangeDT.php", frmSvrRsp );
	}

	/// <summary>
	/// Only lcnt is sent, and the reply is zipped.
	/// </summary>
	public static ServerReply Req_FriRecommend( int lcnt ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "lcnt", lcnt );
		return NetworkHandler.instance.RequestZipped( "ReqFriRecommend.php", frmSvrRsp );
	}

	/// <summary>
	/// Same fields as Req_MsgSend, plus clinfo=1.
	/// </summary>
	public static ServerReply Req_MsgSendGift( int recvcid, int itemid, string msg ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "recvcid", recvcid );
		frmSvrRsp.AddField( "itemid", itemid );
		frmSvrRsp.AddField( "msg", msg );
		frmSvrRsp.AddField( "clinfo", 1 );
		return NetworkHandler.instance.Request( "ReqMsgSendGift.php", frmSvrRsp );
	}
	
	/// <summary>
	/// Forwards spid and opt unchanged.
	/// </summary>
	public static ServerReply Req_BuyItemSpecial(int spid, int opt) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "spid", spid );
		frmSvrRsp.AddField( "opt", opt );
		return NetworkHandler.instance.Request( "ReqBuyItemSpecial.php", frmSvrRsp );
	}
	
	/// <summary>
	/// The reverse of the friend-action guard: it returns null in the player's own village and
	/// sends the owner's cid as "friendid" and the loaded village as "fvid".
	/// </summary>
	public static ServerReply Req_FrvSocialact( int actid ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}

		if( VillageObjectManager.instance.IsMyVillage == true ) {
			Debug.LogWarning( "Req_FrvSocialact cannot call in myvillage" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "friendid", VillageObjectManager.instance.VillageOwnerCid );
		frmSvrRsp.AddField( "fvid", VillageObjectManager.instance.LoadedVillSid );
		frmSvrRsp.AddField( "actid", actid );
		return NetworkHandler.instance.Request( "ReqFrvSocialact.php", frmSvrRsp );
	}
	
	/// <summary>
	/// Requests one configuration entry by index cfidx.
	/// </summary>
	public static ServerReply Req_GetCommonConf( int cfidx ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "cfidx", cfidx );
		return NetworkHandler.instance.Request( "ReqGetCommonConf.php", frmSvrRsp );
	}
	
	/// <summary>
	/// Sends the three ad values as given with clinfo=1.
	/// </summary>
	public static ServerReply Req_AdReward( int adid, int ad1, int ad2 ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "adid", adid );
		frmSvrRsp.AddField( "ad1", ad1 );
		frmSvrRsp.AddField( "ad2", ad2 );
		frmSvrRsp.AddField( "clinfo", 1 );
		return NetworkHandler.instance.Request( "ReqAdReward.php", frmSvrRsp );
	}

	/// <summary>
	/// The receipt string is sent with the item id, the count and clinfo=1, and the entry is
	/// logged.
	/// </summary>
	public static ServerReply Req_ProcPurchase( string receipt , int iid, int cnt) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "receipt", receipt );
		frmSvrRsp.AddField( "iid", iid );
		frmSvrRsp.AddField( "cnt", cnt );
		frmSvrRsp.AddField( "clinfo", 1 );
		Debug.Log( "tester is Entered Req_ProcPurchase" );
		return NetworkHandler.instance.Request( "ReqProcPurchase.php", frmSvrRsp );
	}

	/// <summary>
	/// Sends the purchase data, hash and verify strings with the item id and clinfo=1, and logs
	/// them before sending.
	/// </summary>
	public static ServerReply Req_ProcPurchaseAndroid( int iid , string data, string hash, string verify ) {
        if ( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "iid", iid );
		frmSvrRsp.AddField( "data", data );
		frmSvrRsp.AddField( "hash", hash );
		frmSvrRsp.AddField( "verify", verify );
		Debug.Log( "tester iid: " + iid + "\t data: " + data + "\n hash:" + hash + "\n verify : " + verify );
		frmSvrRsp.AddField( "clinfo", 1 );
        Debug.Log("tester is Entered Req_ProcPurchaseAndroid");
		return NetworkHandler.instance.Request( "ReqProcPurchaseAndroid.php", frmSvrRsp );
	}	

	/// <summary>
	/// Same sidx and lcnt pair as the message lists, sent zipped to ReqRequestList.php.
	/// </summary>
	public static ServerReply Req_RequestList( int sidx, int lcnt ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "sidx", sidx );
		frmSvrRsp.AddField( "lcnt", lcnt );
		return NetworkHandler.instance.RequestZipped( "ReqRequestList.php", frmSvrRsp );
	}
	
	/// <summary>
	/// Req_RequestAccept and Req_RequestReceive both send the request id string as "reqid".
	/// </summary>
	public static ServerReply Req_RequestAccept( string reqid ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "reqid", reqid );
		return NetworkHandler.instance.Request( "ReqRequestAccept.php", frmSvrRsp );
	}	
	
	public static ServerReply Req_RequestReceive( string reqid ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "reqid", reqid );
		return NetworkHandler.instance.Request( "ReqRequestReceive.php", frmSvrRsp );
	}	
	
	/// <summary>
	/// The target player's cid goes under "fid" and the item under "itemid".
	/// </summary>
	public static ServerReply Req_RequestSend( int cid, int iid ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "fid", cid );
		frmSvrRsp.AddField( "itemid", iid );
		return NetworkHandler.instance.Request( "ReqRequestSend.php", frmSvrRsp );
	}

	/// <summary>
	/// Finishes an object for a star price. It logs objid, vid and star at error level, and has no
	/// Loaded check.
	/// </summary>
	public static ServerReply Req_ObjInstant( VilObject vilobject, int starPrice ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
	
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "objid", vilobject.obj_stat.objid );
		frmSvrRsp.AddField( "vid", VillageObjectManager.instance.LoadedVillSid );
        frmSvrRsp.AddField("star", starPrice);
        Debug.LogError("objid : " + vilobject.obj_stat.objid);
        Debug.LogError("vid : " + VillageObjectManager.instance.LoadedVillSid);
        Debug.LogError("star : " + starPrice);
		frmSvrRsp.AddField( "clinfo", 1 );
		return NetworkHandler.instance.Request( "ReqObjInstant.php", frmSvrRsp );
	}

	public static ServerReply Req_ObjHelp( VilObject vilobject, TodoInvenItem todoInvenItem, int todoIndex ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "objid", vilobject.obj_stat.objid );
		frmSvrRsp.AddField( "vid", VillageObjectManager.instance.LoadedVillSid );
		frmSvrRsp.AddField( "fid", VillageObjectManager.instance.VillageOwnerCid );
		frmSvrRsp.AddField( "iid", vilobject.obj_stat.iid );
		if( todoInvenItem != null ) { 
			frmSvrRsp.AddField( "tid", todoInvenItem.info.tid );
			frmSvrRsp.AddField( "todoid", todoInvenItem.todoid );
			frmSvrRsp.AddField( "tsid", todoIndex );
			frmSvrRsp.AddField( "seq", todoInvenItem.info.seq( todoIndex ) );
		}
		frmSvrRsp.AddField( "clinfo", 1 );
		return NetworkHandler.instance.Request( "ReqObjHelp.php", frmSvrRsp );
	}

	/// <summary>
	/// Sends the old and new names as "old" and "new".
	/// </summary>
	public static ServerReply Req_LoginChangeName(string oldName, string newName)
	{
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "old", oldName );
		frmSvrRsp.AddField( "new", newName );
		return NetworkHandler.instance.Request( "ReqLoginChangeName.php", frmSvrRsp );
	}

	/// <summary>
	/// Adds obstacles to the loaded village: osct and the data string are forwarded as given, and
	/// the reply is zipped.
	/// </summary>
	public static ServerReply Req_ObstacleAdd( int osct, string data ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "vid", VillageObjectManager.instance.LoadedVillSid );
		frmSvrRsp.AddField( "osct", osct );
		frmSvrRsp.AddField( "data", data );
		return NetworkHandler.instance.RequestZipped( "ReqObstacleAdd.php", frmSvrRsp );
	}

	/// <summary>
	/// Takes z directly and sends it as "z", with the loaded village's id and no Loaded check.
	/// </summary>
	public static ServerReply Req_TreasureCreate( int iid, int x, int z, int r ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "vid", VillageObjectManager.instance.LoadedVillSid );
		frmSvrRsp.AddField( "iid", iid );
		frmSvrRsp.AddField( "x", x );
		frmSvrRsp.AddField( "z", z );
		frmSvrRsp.AddField( "r", r );
		return NetworkHandler.instance.RequestZipped( "ReqTreasureCreate.php", frmSvrRsp );
	}

	/// <summary>
	/// The found treasure's osid is a string, sent with the item id and the loaded village's id.
	/// </summary>
	public static ServerReply Req_TreasureFound( string osid, int iid ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "vid", VillageObjectManager.instance.LoadedVillSid );
		frmSvrRsp.AddField( "osid", osid );
		frmSvrRsp.AddField( "iid", iid );
		return NetworkHandler.instance.RequestZipped( "ReqTreasureFound.php", frmSvrRsp );
	}
	
	/// <summary>
	/// Sends the trade reference with the loaded village's id; the reply is zipped.
	/// </summary>
	public static ServerReply Req_TreasureTrade( int traderef ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "vid", VillageObjectManager.instance.LoadedVillSid );
		frmSvrRsp.AddField( "traderef", traderef );
		return NetworkHandler.instance.RequestZipped( "ReqTreasureTrade.php", frmSvrRsp );
	}
	
	/// <summary>
	/// Sends the recipe and tool references with the loaded village's id.
	/// </summary>
	public static ServerReply Req_MagicMaterialMix( int reciperef, int toolref ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "vid", VillageObjectManager.instance.LoadedVillSid );
		frmSvrRsp.AddField( "reciperef", reciperef );
		frmSvrRsp.AddField( "toolref", toolref );
		return NetworkHandler.instance.RequestZipped( "ReqMagicMaterialMix.php", frmSvrRsp );
	}
	
	/// <summary>
	/// Sends the loaded village's id together with the given name.
	/// </summary>
	public static ServerReply Req_AccountReset( string username ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "vid", VillageObjectManager.instance.LoadedVillSid );
		frmSvrRsp.AddField( "name", username );
		return NetworkHandler.instance.RequestZipped( "ReqAccountReset.php", frmSvrRsp );
	}	
	
	/// <summary>
	/// Sends two item ids and two object id strings, paired by argument order, with the village id.
	/// </summary>
	public static ServerReply Req_RunMagictreeMix( int iid1, int iid2, string objid1, string objid2 ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "vid", VillageObjectManager.instance.LoadedVillSid );
		frmSvrRsp.AddField( "itemid1", iid1 );
		frmSvrRsp.AddField( "itemid2", iid2 );
		frmSvrRsp.AddField( "objid1", objid1 );
		frmSvrRsp.AddField( "objid2", objid2 );
		return NetworkHandler.instance.RequestZipped( "ReqRunMagictreeMix.php", frmSvrRsp );
	}	
	
	/// <summary>
	/// Only the loaded village's id is sent.
	/// </summary>
	public static ServerReply Req_AccountDelete() {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "vid", VillageObjectManager.instance.LoadedVillSid );
		return NetworkHandler.instance.RequestZipped( "ReqAccountDelete.php", frmSvrRsp );
	}	
	
	/// <summary>
	/// Also sends only the loaded village's id, to the event info script.
	/// </summary>
	public static ServerReply Req_GetEventInfo() {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "vid", VillageObjectManager.instance.LoadedVillSid );
		return NetworkHandler.instance.RequestZipped( "ReqGetEventInfo.php", frmSvrRsp );
	}	

	/// <summary>
	/// Moves the given object into the inventory, identified by objid and the loaded village's id.
	/// </summary>
	public static ServerReply Req_ObjToInventory( string objid ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "vid", VillageObjectManager.instance.LoadedVillSid );
		frmSvrRsp.AddField( "objid", objid );
		return NetworkHandler.instance.RequestZipped( "ReqObjToInventory.php", frmSvrRsp );
	}

	/// <summary>
	/// Sends only clinfo=1; the reply is zipped.
	/// </summary>
	public static ServerReply Req_InventoryBuySlot() {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "clinfo", 1 );
		return NetworkHandler.instance.RequestZipped( "ReqInventoryBuySlot.php", frmSvrRsp );
	}
	
	/// <summary>
	/// Passes an empty form, not a null one, to RequestZipped.
	/// </summary>
	public static ServerReply Req_BldResizeList() {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		return NetworkHandler.instance.RequestZipped( "ReqBldResizeList.php", frmSvrRsp );
	}	
	
	/// <summary>
	/// Sends clinfo first, then the item id and the resize id.
	/// </summary>
	public static ServerReply Req_BldResizeBuy( int iid, int resizeid ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "clinfo", 1 );
		frmSvrRsp.AddField( "itemid", iid );
		frmSvrRsp.AddField( "resizeid", resizeid );
		return NetworkHandler.instance.RequestZipped( "ReqBldResizeBuy.php", frmSvrRsp );
	}	
	
	/// <summary>
	/// Like the other position requests, the y argument is sent as "z", together with the object,
	/// item and resize ids and the rotation.
	/// </summary>
	public static ServerReply Req_BldResize( string objid, int iid, int resizeid, int x, int y, int r ) {
		if( NetworkHandler.instance == null ) {
			Debug.LogWarning( "NetworkHandler does not exist" );
			return null;
		}
		
		WWWForm frmSvrRsp = new WWWForm();
		frmSvrRsp.AddField( "vid", VillageObjectManager.instance.LoadedVillSid );
		frmSvrRsp.AddField( "objid", objid );
		frmSvrRsp.AddField( "itemid", iid );
		frmSvrRsp.AddField( "resizeid", resizeid );
		frmSvrRsp.AddField( "x", x );
		frmSvrRsp.AddField( "z", y );
		frmSvrRsp.AddField( "r", r );
		return NetworkHandler.instance.RequestZipped( "ReqBldResize.php", frmSvrRsp );
	}
}
