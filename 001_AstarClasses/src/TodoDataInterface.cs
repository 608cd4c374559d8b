using System;
using System.Collections.Generic;

public class TodoItem
{
	public Dictionary<string, string> database_;
	public int iid;

	public TodoItem() {}
	
	/// <summary>
	/// Missing columns read as "0", so the int properties give 0 and the enum casts give the enum's
	/// zero value rather than throwing.
	/// </summary>
	public string database(string key)
	{
		if (database_.ContainsKey (key)) {
			return database_ [key];
		} 
		return "0";
	}
	
	/// <summary>
	/// Checks completion slots 1 to 3 and returns the first slot whose CompleteType is UserLevel,
	/// or -1 if none is.
	/// </summary>
	public int HasLevelupCompleteType()
	{
		for(int i = 1; i < 4 ; ++i)
		{
			if(CompleteType(i) == TodoCompleteType.UserLevel)
			{
				return i;
			}
		}
		return -1;
	}
	
	public int Reward_iid {
		get { return int.Parse (database ("ItemRefID")); }
	}

	public int Reward_gold {
		get { return int.Parse (database ("Gold")); }
	}
	
	public int Reward_exp {
		get { return int.Parse (database ("UserExp")); }
	}

	public TodoPortraitType portraitType {
		get {
			int itype = int.Parse (database ("Portrait"));
			return (TodoPortraitType)itype;
		}
	}
	
	public TodoAvailableType availType {
		get {
			int itype = int.Parse (database ("AvailableType"));
			return (TodoAvailableType)itype;
		}
	}
	
	/// <summary>
	/// True only when the GoMarket column for slot i holds "2". A missing column reads "0" and
	/// gives false.
	/// </summary>
	public bool GoMarketFlag(int i)
	{
		string key = "GoMarket" + i;
		return database(key) == "2";
	}
	
	/// <summary>
	/// Always reads the "GoReview1" column.
	/// </summary>
	public bool GoReviewFlag()
	{
		string key = "GoReview" + 1;
		return database(key) == "2";
	}

	public TodoCompleteType CompleteType(int i)
	{
		string key = "CompleteType" + i;
		return (TodoCompleteType)(int.Parse(database(key)));
	}

	public Int32 CompleteNum(int i)
	{
		string key = "EventValue" + i;
		return Int32.Parse(database(key));
	}
	
	public MainType CheckType(int i)
	{
		string key = "CompleteSubType" + i;
		return (MainType)(int.Parse(database(key)));
	}
	
	public int CheckItem (int i)
	{
		string key = "ItemRefID" + i;
		return int.Parse (database (key));
	}

	/// <summary>
	/// Counts how many of the three completion slots have a CompleteType other than None. Missing
	/// columns count as empty only if None is the enum's zero value.
	/// </summary>
	public int ValidCheckTypeNum
	{
		get
		{
			Int32 result = 0;
			for (int i = 1; i < 4; ++i)
            {
                if (CompleteType(i) != TodoCompleteType.None)
                {
                    ++result;
                }
			}
			return result;
		}
	}

	public TodoMissionType MissionType
	{
		get {
			string type = "MissionType";
			return (TodoMissionType)(int.Parse(database(type)));
		}
	}
}







public static class TodoDataInterface
{
	static DatabaseHolder _databaseHolder {
		get {			
			DatabaseHolder ret = GlobalDataStore.instance.GetTodo ();
			return ret;
		}
	}
	
	/// <summary>
	/// The item holds the holder's own row dictionary, so both share the same field data.
	/// </summary>
	static TodoItem MakeItem (int iid, Dictionary<string, string> fields)
	{
		TodoItem item = new TodoItem () { 
			iid = iid,
			database_ = fields };
		return item;
	}
	
	public static TodoItem GetItem (int iid)
	{
		if (!_databaseHolder._database.ContainsKey (iid)) {
			return null;
		} 
		Dictionary<string, string> fields = _databaseHolder._database [iid];
		return MakeItem (iid, fields);
	}
	
	/// <summary>
	/// Items come back in the holder's dictionary enumeration order, unsorted.
	/// </summary>
	public static TodoItem[] GetList ()
	{
		List<TodoItem> values = new List<TodoItem> ();
		foreach (KeyValuePair<int, Dictionary<string, string>> val in _databaseHolder._database) {
			TodoItem item = MakeItem (val.Key, val.Value) ;
			values.Add (item);
		}
		return values.ToArray ();
	}
}
