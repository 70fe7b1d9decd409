/*
 * Reads typed values from XPath queries evaluated against one XML node, and normalizes whitespace
 * in every text it reads. Missing values give defaults: an empty string, zero, false, null, white
 * or SolidColor. Invalid booleans, fonts, colours and background styles show a message box and
 * fall back to the default. GetInt32 and GetDouble call Parse, which throws on non-numeric text
 * instead of falling back. GetInternationalString and GetInternationalFont query the node without
 * a null check, so they need a non-null node.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	/// <summary>
	/// GetBackgroundStyle maps lowercase text to these values.
	/// </summary>
	public enum BackgroundStyle
	{
		SolidColor,
		HorizontalGradient,
		VerticalGradient
	}

	
	/// <summary>
	/// Summary description for XmlAccessor.
	/// </summary>
	public class XmlAccessor
	{		
		const string SOLID_COLOR = "solidcolor";
		const string HORIZONTAL_GRADIENT = "horizontalgradient";
		const string VERTICAL_GRADIENT = "verticalgradient";

		/// <summary>
		/// Every query is evaluated against this node, which may be null.
		/// </summary>
		XmlNode xmlNode;

		/// <summary>
		/// Created on first use by the FontConverter property.
		/// </summary>
		FontConverter fontConverter;

		public XmlAccessor(XmlNode xmlNode)
		{
			this.xmlNode = xmlNode;
		}

		/// <summary>
		/// A missing node and a null root both give an empty string, so callers cannot tell a
		/// missing element from a blank one.
		/// </summary>
		public string GetString(string xpath)
		{
			if(xmlNode != null)
			{
				XmlNode node = xmlNode.SelectSingleNode(xpath);

				if(node != null)
				{
					return  StringUtility.NormalizeStringWhiteSpace(node.InnerText);
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// The default also applies when the element exists but is blank.
		/// </summary>
		public string GetString(string xpath, string defaultValue)
		{
			string text =  GetString(xpath);
			if(text.Length == 0)
			{
				text = defaultValue;
			}
			return text;
		}

		public int GetInt32(string xpath)
		{
			return GetInt32(xpath, 0);
		}

		/// <summary>
		/// The text is parsed with the invariant culture, so "42" gives 42.
		/// </summary>
		public int GetInt32(string xpath, int defaultValue)
		{
			string text = GetString(xpath).ToLower();

			if(!StringUtility.IsEmpty(text))
			{
				return int.Parse(text, CultureInfo.InvariantCulture);
			}

			return defaultValue;
		}

		public double GetDouble(string xpath)
		{
			return GetDouble(xpath, 0.0);
		}

		public double GetDouble(string xpath, double defaultValue)
		{
			string text = GetString(xpath).ToLower();

			// "NaN" in any letter case counts as missing; for example, "NaN" gives defaultValue,
			// and "1.5" gives 1.5.
			if( !StringUtility.IsEmpty(text) && text.ToLower() != "nan")
			{
				return double.Parse(text, CultureInfo.InvariantCulture);
			}

			return defaultValue;
		}

		public bool GetBoolean(string xpath)
		{
			return GetBoolean(xpath, false);
		}

		public bool GetBoolean(string xpath, bool defaultValue)
		{
			string text = GetString(xpath).ToLower();

			// The text is compared after ToLower, so "True" gives true; text such as "yes" is
			// reported and gives the default.
			if(text == "true")
			{
				return true;
			}

			if(text =="false")
			{
				return false;
			}

			if(text == string.Empty)
			{
				return defaultValue;
			}

			ReportInvalidValue(xpath);
			return defaultValue;
		}

		/// <summary>
		/// Returns null rather than an empty array when nothing matches.
		/// </summary>
		public string[] GetStringList(string xpath)
		{
			if(xmlNode != null)
			{
				XmlNodeList nodeList = xmlNode.SelectNodes(xpath);

				if(nodeList != null && nodeList.Count > 0)
				{
					StringCollection stringCollection = new StringCollection();
					foreach(XmlNode node in nodeList)
					{
						stringCollection.Add( StringUtility.NormalizeStringWhiteSpace(node.InnerText));
					}

					string[] strings = new string[stringCollection.Count];
					stringCollection.CopyTo(strings, 0);

					return strings;
				}
			}

			return null;
		}

		public XmlNodeList GetXmlNodeList(string xpath)
		{
			if(xmlNode != null)
			{
				return xmlNode.SelectNodes(xpath);
			}

			return null;
		}

		public XmlNode GetXmlNode(string xpath)
		{
			if(xmlNode != null)
			{
				return xmlNode.SelectSingleNode(xpath);
			}

			return null;
		}

		/// <summary>
		/// Each child element of path adds one entry keyed by its element name; for example,
		/// children &lt;en&gt; and &lt;de&gt; give the keys "en" and "de". Children with blank text
		/// are skipped.
		/// </summary>
		public InternationalString GetInternationalString(string path)
		{
			InternationalString internationalString = new InternationalString(string.Empty);

			XmlNodeList localizedtextNodes = xmlNode.SelectNodes(string.Format("{0}/*", path));

			foreach(XmlNode localizedTextNode in localizedtextNodes)
			{
				string text = StringUtility.NormalizeStringWhiteSpace(localizedTextNode.InnerText);

				if(!StringUtility.IsEmpty(text))
				{
					internationalString[localizedTextNode.Name] = text;
				}
			}
			return internationalString;
		}

		public InternationalFont GetInternationalFont(string path)
		{
			InternationalFont internationalFont = new InternationalFont();

			XmlNodeList localizedFontNodes = xmlNode.SelectNodes(string.Format("{0}/*", path));

			foreach(XmlNode localizedFontNode in localizedFontNodes)
			{
				string text = StringUtility.NormalizeStringWhiteSpace(localizedFontNode.InnerText);

				if(!StringUtility.IsEmpty(text))
				{
					try
					{
						// Text such as "Verdana, 8.25pt" goes through FontConverter; an entry that
						// it cannot read is reported and skipped, and the other entries still load.
						// An unreadable size comes as the FormatException wrapped in another
						// exception, and an unknown unit as an ArgumentException.
						internationalFont[localizedFontNode.Name] = (Font)FontConverter.ConvertFromString(text);
					}
					catch(System.Exception)
					{				
						ReportInvalidValue(path);
					}
				}
			}
			return internationalFont;
		}

		/// <summary>
		/// Accepts ColorTranslator.FromHtml notation such as "#FF0000" or "Red"; empty text gives
		/// White, and text it cannot read is reported and also gives White. An unknown name comes
		/// as the FormatException wrapped in another exception.
		/// </summary>
		public Color GetColor(string path)
		{
			string colorText = GetString(path);

			if(StringUtility.IsEmpty(colorText))
			{
				return Color.White;
			}
			try
			{
				return ColorTranslator.FromHtml(colorText);
			}
			catch(System.Exception)
			{				
				ReportInvalidValue(path);
			}

			return Color.White;
		}

		public BackgroundStyle GetBackgroundStyle(string xpath)
		{
			string backgroundType = GetString(xpath);

			if(StringUtility.IsEmpty(backgroundType))
			{
				return BackgroundStyle.SolidColor;
			}
            
			// Matching ignores case, so "HorizontalGradient" gives HorizontalGradient; an unknown
			// value is reported and gives SolidColor.
			switch(backgroundType.ToLower())
			{
				case SOLID_COLOR:
					return BackgroundStyle.SolidColor;
				case HORIZONTAL_GRADIENT:
					return BackgroundStyle.HorizontalGradient;
				case VERTICAL_GRADIENT:
					return BackgroundStyle.VerticalGradient;
			}

			ReportInvalidValue(xpath);
			return BackgroundStyle.SolidColor;
		}

		private FontConverter FontConverter
		{
			get 
			{
				if(this.fontConverter == null)
				{
					this.fontConverter = new FontConverter();
				}
                
				return fontConverter;
			}
		}

		private void ReportInvalidValue(string path)
		{
			ReportProblem(path, "Invalid value found.");
		}

		private void ReportProblem(string path, string description)
		{
			// MessageBox.Show is modal, so the calling getter waits until the user closes the box.
			MessageBox.Show(string.Format("'{0}' {1}", path, description), "XmlAccessor Problem");
		}
	}
}
