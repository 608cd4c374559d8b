/*
 * Plain data records for items seen in the market, in inventories and as magic clothing. Each
 * keeps its raw table row in database_ and reads it through database(key). Missing keys come back
 * as "0", so callers that parse numbers get 0 instead of an exception. The category properties
 * parse the MarketCategory and Subtype cells and cast them to enums.
 */
using UnityEngine;
using System.Collections.Generic;

public class MarketItem
{
	public int iid;
	
	public string name;
	public string ResourcePath;
	
	/// <summary>
	/// Raw table row keyed by column name; it must be set before database or the category
	/// properties are used.
	/// </summary>
	public Dictionary<string, string> database_;
	
	public PurchaseType purchaseType;
	public int paybudget;
	public double paybudget_double;
	public GiftAvailable giftAvailable;
	public WishAvailable wishAvailable;
	
	public MainType type;
	
	/// <summary>
	/// A row without MarketCategory parses the default "0" and yields the enum member with value 0.
	/// </summary>
	public MarketCategory marketCategory
	{
		get {
			int category = int.Parse(database("MarketCategory"));
			return (MarketCategory)category;		
		}
	}
	
	// sub category
	public MarketSubCategory marketSubCategory
	{
		get {
			int type;
			type = int.Parse(database("Subtype"));
			return (MarketSubCategory)type;
		}
	}
	
	/// <summary>
	/// A present key returns its stored text unchanged, even when that text is empty, so int.Parse
	/// can still throw on such a cell.
	/// </summary>
	public string database(string key)
	{
		if (database_.ContainsKey(key))
		{
			return database_[key];
		}
		
		return "0";
	}
}
public class GeneralItem
{
	// common data
	public int iid;
	public string name;
	public MainType type;
	public string FileName;
	public Dictionary<string, string> database_;
	
	public GiftAvailable giftAvailable;
	public WishAvailable wishAvailable;
	
	// different variable per itemdatabase
	public InvSpace space;
	// more : used for amount in bag, inventory
	public int budget;
	public object Data;
	public PlaceableObject placeableObject;
	
	public int sellCount;
	
	public string database(string key)
	{
		if (database_.ContainsKey(key))
		{
			return database_[key];
		}
		
		return "0";
	}
}

public class MagicClothItem
{
	public int iid;
	public string name;
	public MainType type;
	public string FileName;
	public string ResourcePath;
	public Dictionary<string, string> database_;

	public PurchaseType purchaseType;
	public int paybudget;
	public double paybudget_double;
	
	public int budget;
	
	public Grade grade;
	public Gender gender;
	
	public int Component_Hat;
	public int Component_Cloth;
	public int Component_Acc1;
	public int Component_Acc2;
	
	// values
	public SkillType effect1;
	public ValueType valuetype1;
	public int effectvalue1;
	
	public SkillType effect2;
	public ValueType valuetype2;
	public int effectvalue2;
	
	public MarketCategory marketCategory
	{
		get {
			int category = int.Parse(database("MarketCategory"));
			return (MarketCategory)category;		
		}
	}
	
	public MarketSubCategory marketSubCategory
	{
		get {
			int type;
			type = int.Parse(database("Subtype"));
			return (MarketSubCategory)type;
		}
	}
	
	public string database(string key)
	{
		if (database_.ContainsKey(key))
		{
			return database_[key];
		}
		
		return "0";
	}
}
