/*
 * Reads id-keyed translated strings under an XML /strings root into a hashtable whose indexer
 * returns a placeholder for unknown keys, so a missing or unreadable file still gives usable
 * lookups.
 */
using System.Collections;
using System.Xml;
using TALBETRA.Controls;

namespace GALBETEC.Report
{
	public class ReportResources : Hashtable
	{
		public ReportResources()
		{
		}

		public static ReportResources Load(string path)
		{
			ReportResources instance = new ReportResources();

			if (!System.IO.File.Exists(path))
			{
				return instance;
			}

			// load xml
			XmlDocument xmlResources = new XmlDocument();

			// Any IO or parse failure returns the empty instance instead of an exception.
			try
			{
				xmlResources.Load(path);
			}
			catch
			{
				return instance;
			}

			// strings
			XmlNode strings = xmlResources.SelectSingleNode("/strings");

			if (strings == null)
			{
				return instance;
			}

			XmlAccessor stringsAccessor = new XmlAccessor(strings);

			foreach (XmlNode stringNode in strings.ChildNodes)
			{
				if (stringNode.Attributes == null || stringNode.Attributes["id"] == null)
				{
					continue;
				}

				// A repeated id sets the same entry again.
				instance[stringNode.Attributes["id"].Value] = stringsAccessor.GetInternationalString(stringNode.Name + "[@id='" + stringNode.Attributes["id"].Value + "']");
			}

			return instance;
		}

		public new object this[string key]
		{
			get
			{
				if (!ContainsKey(key))
				{
					return new InternationalString("#MISSING#");
				}
				
				return base[key] as InternationalString;
			}
			
			set
			{
				base[key] = value;
			}
		}
	}
}
