/*
 * A table of localized report texts read from one section of the report text file. Each entry
 * element becomes a row keyed by its key attribute, and the element's name is the column that
 * holds its text, so <string key="7">...</string> is read back with GetString("string", 7).
 * Entries are read from the given node and every following sibling. A key that has no entry gives
 * an empty string, and a column that no entry uses gives null.
 */
using System;
using System.Data;
using System.Globalization;
using System.Xml;

namespace ReportPackage
{
	/// <summary>
	/// Rows are found through the primary key on the key column, so a lookup never builds a filter
	/// string. Clear, inherited from DataTable, drops the rows and keeps the columns.
	/// </summary>
	public class ResourceTable : DataTable
	{
		public ResourceTable()
		{
		}

		/// <summary>
		/// Adds a row for every element from node onwards through its siblings that carries
		/// keyAttribute. Comments and other non-element nodes are passed over, and so are elements
		/// without the key. An entry whose key was read before adds its text to that row, replacing
		/// a text under the same element name.
		/// </summary>
		public void LoadFromXmlNode(XmlNode node, string keyAttribute)
		{
			if (!this.Columns.Contains(keyAttribute))
			{
				this.Columns.Add(keyAttribute, typeof(string));
				this.PrimaryKey = new DataColumn[] { this.Columns[keyAttribute] };
			}

			for ( ; node != null; node = node.NextSibling)
			{
				if (node.NodeType != XmlNodeType.Element)
					continue;

				XmlAttribute key = node.Attributes[keyAttribute];
				if (key == null)
					continue;

				if (!this.Columns.Contains(node.Name))
					this.Columns.Add(node.Name, typeof(string));

				DataRow row = this.Rows.Find(key.Value);
				if (row == null)
				{
					row = this.NewRow();
					row[keyAttribute] = key.Value;
					this.Rows.Add(row);
				}
				row[node.Name] = node.InnerText;
			}
		}

		/// <summary>
		/// Numeric IDs are looked up as their invariant text, so 8 finds the entry with key "8".
		/// </summary>
		public string GetString(string column, int key)
		{
			return GetString(column, key.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Returns the entry's text in column. A null key, a key with no entry, or an entry without
		/// that column gives an empty string; a column that no loaded entry has gives null.
		/// </summary>
		public string GetString(string column, string key)
		{
			if (!this.Columns.Contains(column))
				return null;
			if (key == null)
				return string.Empty;

			DataRow row = this.Rows.Find(key);
			if (row == null || row.IsNull(column))
				return string.Empty;
			return (string)row[column];
		}
	}
}
