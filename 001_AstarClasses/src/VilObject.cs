/*
 * Holds one village object's server data, its last reply and its scene object, and derives
 * validity and remaining time from them.
 */
using UnityEngine;

public class VilObject {
	public int lastRemainHarvest;
    public int friendAction;

	public PlaceableObject po;
	
	public PacketBundle.frvact_ frvact;	
	public PacketBundle.obj_stat_ obj_stat;
	public PacketBundle.seed_ header;
    public PacketBundle.rewards_ rewards;
    public PacketBundle.tdinfo_ tdinfo;
	public ServerReply reply;

    public VilObject()
    {
        obj_stat = null;
        frvact = null;
        reply = null;
        friendAction = 0;
        po = null;
    }

    /// <summary>
    /// Copies a server entry, storing rcnt as rhv and osid as objid. header is not set here.
    /// </summary>
    public VilObject(PacketBundle.ms_ ms)
    {
        this.obj_stat = new PacketBundle.obj_stat_();
        this.obj_stat.iid = ms.iid;
        this.obj_stat.rhv = ms.rcnt;
        this.obj_stat.objid = ms.osid;
        this.obj_stat.x = ms.x;
        this.obj_stat.z = ms.z;
        this.obj_stat.r = ms.r;

        frvact = null;
        reply = null;
        friendAction = 0;
        po = null;
    }

    public int todoCheckIndex = -1;
	
	public bool IsValid
	{
		get 
		{ 
            // While placeables are paused the object is invalid. Otherwise it is valid once its
            // reply has either an error or a packet.
            if (PlaceableObject.Paused == true) return false;
			if(reply != null && reply.errorReported == true) return true;
			if(reply != null && reply.packetBundle != null) return true; 
			
			return false;				
		}
	}

    public int RemainTick
    {
        get
        {
            if (obj_stat == null)
            {
                Debug.LogError("What! the hell");
                return 0;
            }
            // The remaining time is rtick minus the ticks elapsed since header.ctick. For example,
            // rtick 600, ctick 1000 and Tick 1250 give 350. header must be set before this is
            // read.
            return obj_stat.rtick - (NetworkHandler.instance.Tick - header.ctick);
        }
    }
}
