using UnityEngine;
using System.Collections.Generic;

namespace LanguagePack
{
	/// <summary>
	/// The game's texts in the language chosen in GlobalOptions. Each language has its string
	/// tables as text assets under Resources/LanguagePack/&lt;language code&gt;/ in DatabaseHolder's
	/// sheet form: Message (String), Item (Name, Desc), Todo (MissionTitle, SubTitle1..3,
	/// FinishMessage, StartExplain, StartExplain2), Publish (Title, Description, InfoText,
	/// ActionlinksText) and Push (String), each keyed by the id the callers pass. A table is read on
	/// first use and read again after the language changes. A missing text reads as an empty string.
	/// </summary>
	public static class Lang
	{
		static LanguageType loadedLanguage_ = LanguageType.NotSelection;
		static Dictionary<string, DatabaseHolder> tables_ = new Dictionary<string, DatabaseHolder>();

		public static string MsgString(int id)
		{
			return Text("Message", id, "String");
		}

		public static string Item_Name(int iid)
		{
			return Text("Item", iid, "Name");
		}

		public static string Item_Desc(int iid)
		{
			return Text("Item", iid, "Desc");
		}

		public static string Todo_MissionTitle(int iid)
		{
			return Text("Todo", iid, "MissionTitle");
		}

		/// <summary>
		/// index is the todo's condition slot, 1 to 3.
		/// </summary>
		public static string Todo_SubTitle(int iid, int index)
		{
			return Text("Todo", iid, "SubTitle" + index);
		}

		public static string Todo_FinishMessage(int iid)
		{
			return Text("Todo", iid, "FinishMessage");
		}

		public static string Todo_StartExplain(int iid)
		{
			return Text("Todo", iid, "StartExplain");
		}

		public static string Todo_StartExplain2(int iid)
		{
			return Text("Todo", iid, "StartExplain2");
		}

		public static string Publish_Title(int id)
		{
			return Text("Publish", id, "Title");
		}

		public static string Publish_Description(int id)
		{
			return Text("Publish", id, "Description");
		}

		public static string Publish_InfoText(int id)
		{
			return Text("Publish", id, "InfoText");
		}

		public static string Publish_ActionlinksText(int id)
		{
			return Text("Publish", id, "ActionlinksText");
		}

		public static string PushString(int id)
		{
			return Text("Push", id, "String");
		}

		static string Text(string tableName, int id, string columnName)
		{
			DatabaseHolder table = Table(tableName);
			Dictionary<string, string> record;
			string text;
			if (table._database.TryGetValue(id, out record) && record.TryGetValue(columnName, out text))
				return text;

			Debug.LogWarning("Lang : no " + tableName + " " + columnName + " for " + id + " in " + loadedLanguage_);
			return string.Empty;
		}

		static DatabaseHolder Table(string tableName)
		{
			LanguageType language = GlobalOptions.SelectedLanguage;
			if (language != loadedLanguage_)
			{
				tables_.Clear();
				loadedLanguage_ = language;
			}

			DatabaseHolder table;
			if (tables_.TryGetValue(tableName, out table))
				return table;

			string path = "LanguagePack/" + GlobalOptions.SelectedLanguageCode + "/" + tableName;
			table = ScriptableObject.CreateInstance<DatabaseHolder>();
			table.name = tableName;
			TextAsset asset = Resources.Load(path) as TextAsset;
			if (asset != null)
				table.AddContent(asset.text.Split('\n'));
			else
				Debug.LogError("Lang : string table " + path + " not found");
			table.MakeDatabase();
			tables_.Add(tableName, table);
			return table;
		}
	}
}
