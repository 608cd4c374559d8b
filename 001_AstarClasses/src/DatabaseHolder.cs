using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One data sheet as an asset: content keeps the sheet's lines as exported (tab-separated cells,
/// a header line naming the columns, then one line per record whose first cell is its integer id).
/// MakeDatabase turns the lines into _database, id -> (column name -> cell). A line whose first
/// cell is not an integer is a header and names the columns of the lines after it, so sheets with
/// different columns can be appended to one holder with AddContent. A record id seen again adds
/// its cells to the earlier record, a later cell replacing an earlier one of the same column.
/// </summary>
public class DatabaseHolder : ScriptableObject
{
	public List<string> content = new List<string>();

	private Dictionary<int, Dictionary<string, string>> database_;

	/// <summary>
	/// Null until MakeDatabase runs; records are in ascending id order.
	/// </summary>
	public Dictionary<int, Dictionary<string, string>> _database
	{
		get { return database_; }
	}

	/// <summary>
	/// One record as the callers read it: Cell gives the text under a column.
	/// </summary>
	public class Row
	{
		private int id_;
		private Dictionary<string, string> cells_;

		public Row(int id, Dictionary<string, string> cells)
		{
			id_ = id;
			cells_ = cells;
		}

		/// <summary>
		/// A missing record or column reads as "0", as the item classes' database() does.
		/// </summary>
		public string Cell(string columnName)
		{
			if (cells_ == null)
				return "0";

			string value;
			if (cells_.TryGetValue(columnName, out value))
				return value;

			Debug.LogWarning("DatabaseHolder : no cell [" + columnName + "] in record " + id_);
			return "0";
		}
	}

	public void AddContent(IEnumerable<string> lines)
	{
		content.AddRange(lines);
	}

	public void MakeDatabase()
	{
		SortedDictionary<int, Dictionary<string, string>> records = new SortedDictionary<int, Dictionary<string, string>>();
		string[] header = null;

		foreach (string rawLine in content)
		{
			if (rawLine == null)
				continue;

			string line = rawLine.TrimEnd('\r', '\n');
			if (line.Trim().Length == 0)
				continue;

			string[] cells = line.Split('\t');
			int id;
			if (!int.TryParse(cells[0].Trim(), out id))
			{
				header = cells;
				for (int i = 0; i < header.Length; i++)
					header[i] = header[i].Trim();
				continue;
			}

			if (header == null)
			{
				Debug.LogError("DatabaseHolder " + name + " : record " + id + " comes before any header line");
				continue;
			}

			Dictionary<string, string> record;
			if (!records.TryGetValue(id, out record))
			{
				record = new Dictionary<string, string>();
				records.Add(id, record);
			}

			int count = Mathf.Min(cells.Length, header.Length);
			for (int i = 0; i < count; i++)
			{
				if (header[i].Length == 0)
					continue;
				record[header[i]] = cells[i];
			}
		}

		database_ = new Dictionary<int, Dictionary<string, string>>();
		foreach (KeyValuePair<int, Dictionary<string, string>> pair in records)
			database_.Add(pair.Key, pair.Value);
	}

	public Row Column(int id)
	{
		Dictionary<string, string> record = null;
		if (database_ == null || !database_.TryGetValue(id, out record))
			Debug.LogWarning("DatabaseHolder " + name + " : no record " + id);

		return new Row(id, record);
	}
}
