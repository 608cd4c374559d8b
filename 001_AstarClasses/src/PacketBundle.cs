/*
 * Describes the shape of server response JSON as one PacketBundle that holds a field per message
 * kind, each typed by a nested class whose field names match the JSON keys.
 * PacketHelper.ParsePacketBundle fills it through LitJson, so a response sets only the fields
 * whose keys it carries and leaves the rest null or zero. Large numeric ids arrive as strings and
 * are turned into long by read-only properties. Error reports whether the response carried
 * notifications.
 */
using UnityEngine;

public class PacketBundle 
{
	/// <summary>
	/// Declared apart from the other top-level fields below, but placement does not affect JSON
	/// mapping, which goes by name.
	/// </summary>
	public noticemsgs_ noticemsgs;
	public class alertnoti_
	{
		public string msg = null;
		public int level = 0;
		public int type = 0;
		public string url;
	}
    public class noti_
    {
		public int num = 0;
		public string msg = null;
		public int errlv = 0;
    }

	public class account_title_
	{
		public string acc = null;
		public int	  cid;
		public int    lv;
		public int    on;
		public int    bd; // birthday
		public int    rapexp = 0;
		public int follow = 0;
		public int req;
		public int lastlogin;
		//new friend extid
		public string extid;
		/// <summary>
		/// Parses extid on every read instead of storing a long. A null extid throws
		/// ArgumentNullException, and a non-numeric or out-of-range one throws, so read it only
		/// when the response filled extid.
		/// </summary>
		public long EXTID{get{return long.Parse(extid);}}

	}

	public class village_
	{
		public int sid;
		public int type;
	}

	public class obj_stat_
	{
		public string objid;
		/// <summary>
		/// Same on-demand parse as EXTID, with the same exceptions when objid is null or not a
		/// number.
		/// </summary>
		public long OBJID{get{return long.Parse(objid);}}
		public int vid;
		public int iid;
		public int x;
		public int z;
		public int r;
		public int cur_st;
		public int ctick;
		public int rtick;
		public int rgw;
		public int rhv;
		
		/// <summary>
		/// Both ranges include the lower bound and exclude the upper, so iid 18000 counts as a tool
		/// and 19000 does not. Ids outside both ranges report false.
		/// </summary>
		public bool UpgradedToolUsed
		{
			get
			{
				if ( iid >= 18000 && iid < 19000 ) // tool
				{
					// For tools, any nonzero rgw means upgraded.
					return rgw != 0;
				}
				else if ( iid >= 21000 && iid < 22000 ) // weapon
				{
					// For weapons, rgw is compared with the item's Damage1 entry. With Damage1
					// "12", rgw 12 gives false and rgw 15 gives true. int.Parse throws if that
					// entry is not a whole number.
					GeneralItem gi = MarketDataInterface.GetGeneralItem( iid );
					int org_dmg = int.Parse( gi.database("Damage1"));
					return org_dmg != rgw;
				}
				return false;
			}
		}
	}

	public class obs_
	{
		public string osid;
		public int iid;
		public int x;
		public int z;
		public int r;
		public int rcnt;
	}

	/// <summary>
	/// Carries exactly the obs_ fields and is bound to the separate ms field below.
	/// </summary>
	public class ms_ : obs_
	{
	}

	public class seed_
	{
		public string mtsid;
		public int cid;
		public int ctick;
		public int stick;
		public int ping;
		public int result;
	}
	
	public class notibundle_
	{
		public noti_[] noti;
	}

	public class answer_
	{
		public int    val;
		public string str;
	}

	public class config_
	{
		public int   idx;
		public string data;
	}

	public class clinfo_
	{
		public int lv;
		public int ex;
		public int sc;
		public int sm;
		public int st;
		public int gd;
		public int cs;
		public int sa;
		public int srt;
	}

	public class purchaseandroid_
	{
		public string tid;
		public int    val;
	}

	public class login_
	{
		public int    tick;
		public int    resType;
		public string resStr;
	}

	public class obj_res_
	{
		public int rst;
	}
	
	public class account_titles_
	{
		public account_title_[] accounts;
	}

	public class friends_range_
	{
		public account_info_[]   friends;
	}

	public class account_info_ 
	{
		public int cid;
		public string avatarName;
		public int exp;
		public int lev;
		public int coin;
		public int star;
		public int stamina;
		public int neighbors;
		public int lastfgtick;
	}

	public class village_list_
	{
		public village_[] villages;
	}

	public class obj_list_
	{
		public obj_stat_[] objs;
	}

	public class obj_create_
	{	
		public string objsid;
		/// <summary>
		/// Parsed from objsid on each read, throwing like OBJID when the string is missing or not
		/// numeric.
		/// </summary>
		public long OBJSID{get{return long.Parse(objsid);}}
	}

	public class res_harvest_
	{
	}
	
	public class rewards_
	{
		public int exp;
		public int money;
		public int[] items;
		public int stamina;
		public int star;
	}
	
	public class obslist_
	{
		public obs_[] obs;
		public int ltick;
		public int ltrstick;
		
	}
	
	public class avatar_
	{
		public string name;
		public int ownercid;
		public int sex;
		public int hair; public int hair_opt;
		public int face; public int face_opt;
		public int body;
		public int acc1;
		public int acc2;
		public int hat;
	}

	public class item_
	{
		public int id;
		public int ct;
	}

	public class collect_
	{
		public int id;
		public int[] col;
		public int tp;
	}

	public class inven_
	{
		public item_[] items;
	}

	public class store_
	{
		public int slot;
		public item_[] items;
	}

	public class collects_
	{
		public collect_[] cols;
	}

	public class wishlist_
	{
		public int cid;
		public int[] list;		
	}

	public class bldcond_
	{
		public string objid;
		public int[] cond;
	}

	public class unlocklist_
	{
		public int[] itemids;
	}
	
	public class frvact_
	{
		public string oid;
		public int fact;
		public int fpow;
		public int complete;
	}

	public class frvinfo_
	{
		public int vid;
		public int fact;
		public int fpow;
		public int aqcnt;
		public string[] aqoid;
		public int[] aqtype;
		public int rapexp = 0;
		public int rapcnt = 0;
		public int rapact= 0;
	}

	public class fracts_
	{
		public	string	aqid;
		public	int		sidx;
		public	int     cnt;
		public	string[] oids;
		public	int[] types;

		public int  friendid;

		public  string extid;
		public  string	fname;
		
		
	}

	public class fractlist_
	{
		public fracts_[] fracts;
	}

	public class fract_
	{
		public int type;
		public rewards_ rewards;
		public obj_stat_ obj_stat;
	}

	public class fractresults_
	{
		public fract_[] fractions;
	}

	public class tdinfo_
	{
		public string tid;
		public int todoid;
		public int tv1;
		public int tv2;
		public int tv3;
		public int seq1;
		public int seq2;
		public int seq3;
		public int end;

		/// <summary>
		/// Maps index 1, 2 or 3 to tv1, tv2 or tv3. Any other index returns -1, which a caller
		/// cannot tell apart from a stored -1.
		/// </summary>
		public int tv(int i)
		{
			if(i == 1) return tv1;
			if(i == 2) return tv2;
			if(i == 3) return tv3;
			return -1;
		}
		/// <summary>
		/// Out-of-range indexes are ignored without error. For example, add_tv(2, 5) with tv2 at 3
		/// leaves tv2 at 8.
		/// </summary>
		public void add_tv(int i, int val)
		{
			if(i == 1) tv1 += val;
			if(i == 2) tv2 += val;
			if(i == 3) tv3 += val;
		}
		/// <summary>
		/// Same 1 to 3 selection as add_tv, but it replaces the value instead of adding to it.
		/// </summary>
		public void set_tv(int i, int val)
		{
			if(i == 1) tv1 = val;
			if(i == 2) tv2 = val;
			if(i == 3) tv3 = val;
		}
		/// <summary>
		/// Same indexing as tv, over seq1 to seq3, with -1 for any other index.
		/// </summary>
		public int seq(int i)
		{
			if(i == 1) return seq1;
			if(i == 2) return seq2;
			if(i == 3) return seq3;
			return -1;
		}
	}

	public class tdlist_
	{
		public tdinfo_[] todos;
	}

	public class nexttds_
	{
		public tdinfo_[] todoids;
	}
	
	public class msgs_
	{
		public string msgid;
		/// <summary>
		/// Parsed on every read, and throws when msgid is null or not numeric.
		/// </summary>
		public long MSGID{get{return long.Parse(msgid);}}
		public int date;
		public int snid;
		public string snname;
		public int iid;
		public int rcv;
		public int read;
		public string msg;
		public int type;
	}

	public class msglist_
	{
		public msgs_[] msgs;
	}

	public class reqs_
	{
		public string reqid;
		/// <summary>
		/// Same on-demand parse as MSGID.
		/// </summary>
		public long REQID{get{return long.Parse(reqid);}}
		public int fid;
		public string name;
		public int iid;
		public int st;
	}
	
	public class reqlist_
	{
		public reqs_[] reqs;
	}

	public class calendar_
	{
		public int[] attend;
		public int[] recv;
	}
	
	public class dailyBonus
	{
		public int bid;
		public int exp;
		public int money;
		public int[] items;
	}

	public class dayrewards_
	{
		public dailyBonus[] drs;
	}

	public class ac_
	{
		public int acid;
		public int cur;
		public int max;
		public int status;
	}
	
	public class aclist_
	{
		public ac_[] acs;
	}

	public class magicmaterialmix_
	{
		public int mixresult;
		public int[] useditems;
	}

	public class runmagictreemix_
	{
		public int[] useditems;
		public string[] deletedobjs;
	}

	public class noticemsg_
	{
		public int id;
		public string isAlways;
		public string toDate;
		public string msg_ko;
		public string msg_en;
		public string msg_de;
		public string msg_fr;
		public string msg_jp;
		public string msg_chh;
		public string msg_chs;
	}
	public class noticemsgs_
	{
		public noticemsg_[] msgs;
	}
	
	public class event_info_
	{
		public string url;
	}
	
	public class bld_resize_list_
	{
		public int[] itemids;
	}

	/// <summary>
	/// Each field below matches a JSON key by name. A response that lacks a key leaves its field
	/// null, or 0 for result, so check for null before use.
	/// </summary>
	public	alertnoti_	 alertnoti;
	public	seed_		 seed;
    public	clinfo_		 clinfo;
    public	notibundle_  notibundle;
	public	answer_		 answer;
	public	config_		 config;
	public	login_		 login;

	public	account_titles_ account_titles;
	public	friends_range_  friends_page;
	public	account_info_	account_info;
	public	purchaseandroid_ purchaseandroid;
	public	village_list_	village_list;
	public	obj_stat_		obj_stat;
	public	obj_list_		obj_list;
	public	obj_create_		obj_create;
	public	res_harvest_	res_harvest;
	public	obslist_		obslist;
	public obs_ os; //obs.
	public ms_  ms; 

	public	avatar_		avatar;

	public	rewards_		rewards;
	/// <summary>
	/// Same shape as rewards, but read from the separate bonusrewards key.
	/// </summary>
	public	rewards_		bonusrewards;
	public	obj_res_		obj_res;

	/// <summary>
	/// bags, clothes and magics share inven_ and differ only in the key that fills them.
	/// </summary>
	public	inven_			bags;
	public	inven_			clothes;
	public	inven_			magics;
	public	collects_		collects;
	public	collect_		collect;
	public	store_			inventory;
	public	item_			item;
	public	wishlist_		wishlist;
	public	bldcond_		bldcond;
	public	unlocklist_		unlocklist;

	public	frvact_			frvact;
	public	frvinfo_		frvinfo;
	public	fractlist_		fractlist;
	public	fractresults_	fractresults;
	public	tdinfo_			tdinfo;
	public	tdlist_			tdlist;
	public	nexttds_		nexttds;
	public	int				result;
	public	msglist_		msglist;
	public	reqlist_		reqlist;

	public	calendar_		calendar;
	public	dayrewards_		dayrewards;
	public	aclist_			aclist;

	public	magicmaterialmix_	magicmaterialmix;
	public	runmagictreemix_	runmagictreemix;

	/// <summary>
	/// True when notibundle and its noti array are both present, even if that array is empty. No
	/// other field affects it, so a bundle whose notibundle is null reports no error.
	/// </summary>
	public bool Error
	{
		get
		{
			if (notibundle != null && notibundle.noti != null)
			{
				return true;	
			}
            return false;
		}
	}

	// event info url
	public event_info_ event_info;

	public bld_resize_list_ bld_resize_list;

}
