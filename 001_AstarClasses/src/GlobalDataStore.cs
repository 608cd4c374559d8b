/*
 * Loads the game's table data at startup and hands it out through a singleton. Start publishes the
 * instance, keeps the object across scene loads, then runs Initialize once. Initialize clones each
 * asset in holders, builds its database, keys it by asset name and merges most of them into one
 * combined holder. It then builds the separately assigned and addable holders and turns the
 * experience tables into level grids on AccountDataStore.accountData. The getters only return
 * references, so the instance stays null for callers until Start has run and becomes null again on
 * quit.
 */
using UnityEngine;
using System.Collections.Generic;

// Simple data manager
public class GlobalDataStore : MonoBehaviour
{	
	// Do not use this script for another game
	bool init_ = false;
	public DatabaseHolder[] addableHolders_;
	public DatabaseHolder[] NationalStringTables; 

	// by pass for best compile order
	public DatabaseHolder nationalHolder;
	public DatabaseHolder balanceHolder;
	public DatabaseHolder expHolder;
	public DatabaseHolder todoHolder;
	public DatabaseHolder recipeHolder;
	public DatabaseHolder dailybonusHolder;
	public DatabaseHolder achievementHolder;
	public DatabaseHolder socialActionHolder;
	public DatabaseHolder rapportExpHolder;
	public DatabaseHolder boxeditemHolder;
	public DatabaseHolder treasurerewardHolder;
	public DatabaseHolder publishHolder;
	public DatabaseHolder pushNotificationHolder;
	public DatabaseHolder uiStringHolder;
	public DatabaseHolder[] holders;

	public DatabaseHolder totalHolder;
	private Dictionary<string, DatabaseHolder> databaseHolders_;
	private static GlobalDataStore s_Instance = null;
	public static GlobalDataStore instance
	{
		get
		{
			return s_Instance;
		}
	}


	private Dictionary<string, DatabaseHolder> addableHolderMap_ = new Dictionary<string, DatabaseHolder>();

	// if there is a script that use start() function in the same level, start function of this script must be first.
	void Start()
	{
		// The instance is published before Initialize, so anything reading it during
		// initialization already sees this object.
		s_Instance = this;
		DontDestroyOnLoad(this);

		Initialize();
	}

	void OnApplicationQuit() {
		s_Instance = null;
	}

	/// <summary>
	/// Looks up addable holders by asset name; unknown names return null instead of throwing.
	/// </summary>
	public DatabaseHolder GetAddableHolder(string name) {
		
		if (addableHolderMap_.ContainsKey(name) == false) {
			return null;
		}
		
		return addableHolderMap_[name];
	}
 
	void AddDatabaseHolder(DatabaseHolder holder) 
	{
		string holderName = holder.name;

		Debug.Log("holder : " + holderName);
		// The clone, not the asset in holders, gets its database built, is registered, and
		// supplies the merged content.
		DatabaseHolder instanceHolder = (DatabaseHolder)Instantiate(holder);
		instanceHolder.MakeDatabase();
		// Dictionary.Add throws if two holders share a name, which stops initialization partway.
		databaseHolders_.Add(holderName, instanceHolder);

		// These two holders stay reachable by name through GetDatabaseHolder but are kept out of
		// the combined holder.
		if (holder.name == "TutorialScene" || holder.name == "EXP") {
			return;
		}

		totalHolder.AddContent(instanceHolder.content);
	}
	void Initialize()
	{
		// singleton check for safety
		if (totalHolder != null)
			return;
		// If totalHolder is already set, the guard above skips everything here, including the
		// experience grids.
		databaseHolders_ = new Dictionary<string, DatabaseHolder>();
		totalHolder = (DatabaseHolder)ScriptableObject.CreateInstance("DatabaseHolder");	
		foreach (DatabaseHolder holder in holders)
		{
			AddDatabaseHolder(holder);	
		}	

		// This runs only after every cloned holder has added its content, so the combined database
		// includes all of them.
		totalHolder.MakeDatabase();
		// These are built on the assigned assets themselves, not on clones; nationalHolder and
		// uiStringHolder are not built here.
		balanceHolder.MakeDatabase();
		expHolder.MakeDatabase();
		todoHolder.MakeDatabase();
		recipeHolder.MakeDatabase();
		dailybonusHolder.MakeDatabase();
		achievementHolder.MakeDatabase();
		socialActionHolder.MakeDatabase();
		rapportExpHolder.MakeDatabase();
		boxeditemHolder.MakeDatabase();
		treasurerewardHolder.MakeDatabase();
		publishHolder.MakeDatabase();
		pushNotificationHolder.MakeDatabase();

		addableHolderMap_.Clear();
		foreach (DatabaseHolder holder in addableHolders_) {
			// Addable holders are stored without cloning, and a duplicate asset name makes Add
			// throw.
			addableHolderMap_.Add(holder.name, holder);
			holder.MakeDatabase();
		}

		List<int> expGrid = new List<int>();
		// The grid follows the key enumeration order of the experience table, and int.Parse throws
		// if a UserExp cell is not numeric.
		foreach (int n in expHolder._database.Keys)
		{
			expGrid.Add(int.Parse(expHolder.Column(n).Cell ("UserExp")));
		}
		AccountDataStore.accountData.SetExpGrid(expGrid);

		expGrid.Clear();
		foreach (int n in rapportExpHolder._database.Keys)
		{
			expGrid.Add(int.Parse(rapportExpHolder.Column(n).Cell ("RapportExp")));
		}
		AccountDataStore.accountData.SetSocialExpGrid(expGrid);
	}


	public DatabaseHolder GetDailybonusHolder()
	{
		return dailybonusHolder;
	}
	
	public DatabaseHolder GetRecipeHolder()
	{
		return recipeHolder;
	}

	// DatabaseHolder getter
	public DatabaseHolder GetDatabaseHolder()
	{
		return totalHolder;
	}
	public DatabaseHolder GetNational()
	{
		return nationalHolder;
	}
	public DatabaseHolder GetBalance()
	{
		return balanceHolder;
	}
	public DatabaseHolder GetTodo()
	{
		return todoHolder;
	}	
	public DatabaseHolder GetAchievement()
	{
		return achievementHolder;
	}
	public DatabaseHolder GetSocialAction()
	{
		return socialActionHolder;
	}
	public DatabaseHolder GetRapportExp()
	{
		return rapportExpHolder;
	}
	public DatabaseHolder GetBoxedItem()
	{
		return boxeditemHolder;
	}
	public DatabaseHolder GetPublish()
	{
		return publishHolder;
	}
	public DatabaseHolder GetPushNotification() {
		return pushNotificationHolder;
	}
	public DatabaseHolder GetUiString()
	{
		return uiStringHolder;
	}
	public DatabaseHolder GetTreasureHunt()
	{
		return treasurerewardHolder;
	}
	/// <summary>
	/// Takes the original asset name and returns the registered clone, or logs and returns null
	/// when the name is unknown.
	/// </summary>
	public DatabaseHolder GetDatabaseHolder(string holderName)
	{
		if (!databaseHolders_.ContainsKey(holderName))
		{
			Debug.Log("Fucking key[" + holderName + "] dosen't exist!!!");
			return null;
		}
		return databaseHolders_[holderName];
	}
}
