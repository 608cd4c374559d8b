/*
 * Writes one piece of an item's data into the SpriteText on the same object, chosen by type.
 * ItemName and ItemDesc come from the language pack. None writes a raw database field named by
 * FieldName. Time formats a field as a day/time string.
 */
using UnityEngine;

public class SpriteTextItemLinker : ItemLinkerBase
{
	public enum ConvertType
	{
		None,
		Time,
		ItemName,
		ItemDesc
	}
	
	public ConvertType type;
	public string FieldName;
	
	SpriteText stext = null;
	
	GeneralItem item_;
	
	// Use this for initialization
	void Awake()
	{
		item_ = null;
		
		stext = this.gameObject.GetComponent<SpriteText>();
	}
	
	public override void SetItem(GeneralItem item)
	{
		if(item == null)
		{
			stext.Text = string.Empty;
			item_ = null;
			return;
		}
		
		item_ = item;
		
		if(type == ConvertType.ItemName)
		{
			stext.Text = LanguagePack.Lang.Item_Name(item.iid);
			return;
		}
		else if(type == ConvertType.ItemDesc)
		{
			stext.Text = LanguagePack.Lang.Item_Desc(item.iid);
			return;
		}
		
		string value = string.Empty;
		
		// For crops, Time always reads GrowingTime whatever FieldName holds; every other case
		// reads FieldName.
		if( type == ConvertType.Time && item.type == MainType.Crop )
		{
			value = item.database("GrowingTime");
		}
		else
		{
			value = item.database(FieldName);	
		}
		
		if(type == ConvertType.None)
		{
			stext.Text = value;
		}
		
		if(type == ConvertType.Time)
		{
			// The field must parse as an integer, otherwise int.Parse throws.
			stext.Text = GameobjectPlaceUtil.CalcDayTimeString( int.Parse(value) );
		}
	}
}
