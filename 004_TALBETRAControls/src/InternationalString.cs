/*
 * Holds one string per culture name and resolves to the current culture's text, falling back to
 * the default culture's. An empty value counts as missing, and a culture with neither value gives
 * an empty string.
 */
using System;
using System.Collections;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for InternationalString.
	/// </summary>
	public class InternationalString
	{
		/// <summary>
		/// This is one shared instance, so values set through its indexer are seen by every user of
		/// Empty.
		/// </summary>
		public static InternationalString Empty = new InternationalString();

		Hashtable valueTable = new Hashtable();

		public InternationalString()
		{
		}

		public InternationalString(string value)
		{
			this[GlobalContext.ApplicationManager.DefaultCulture] = value;
		}

		public string this[string cultureName]
		{
			set
			{
				valueTable[cultureName] = value;
			}

			get
			{
				if (valueTable.Contains(cultureName))
					return (string)valueTable[cultureName];

				return string.Empty;
			}
		}

		public override string ToString()
		{
			string text = this[GlobalContext.ApplicationManager.CurrentCulture];
			if (text.Length == 0)
			{
				text = this[GlobalContext.ApplicationManager.DefaultCulture];
			}

			return text;
		}

		public bool IsEmpty()
		{
			// Counts stored cultures, so it can return false while ToString returns an empty
			// string.
			return valueTable.Count == 0;
		}

		public static implicit operator string(InternationalString internationalString)
		{
			return internationalString.ToString();
		}

		public int Length
		{
			get
			{
				return ToString().Length;
			}
		}
	}
}
