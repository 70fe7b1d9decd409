/*
 * Checks ResourceTable on a small XML fragment: lookups by int or string key, the empty string for
 * an absent key, null for an absent column, and Clear dropping earlier entries before a reload.
 */
using System.Xml;
using ReportPackage;
using Xunit;

namespace ReportPackage.Tests
{
	public class ResourceTableTests
	{
		private static XmlNode Section(string xml, string name)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			return doc.SelectSingleNode("/root/" + name);
		}

		private const string Text =
			"<root>" +
			"<ReportText><!-- report captions --><string key=\"7\">Area of analysis</string><string key=\"R1\">Guide</string></ReportText>" +
			"<SectionText2><string key=\"8\">Infrastructure</string></SectionText2>" +
			"</root>";

		[Fact]
		public void LooksUpEntriesByIntAndStringKey()
		{
			ResourceTable table = new ResourceTable();
			// FirstChild of ReportText is the XML comment, not a string element, yet both string
			// entries after it still load.
			table.LoadFromXmlNode(Section(Text, "ReportText").FirstChild, "key");

			Assert.Equal("Area of analysis", table.GetString("string", 7));
			Assert.Equal("Area of analysis", table.GetString("string", "7"));
			Assert.Equal("Guide", table.GetString("string", "R1"));
		}

		[Fact]
		public void MissingKeyIsEmptyAndMissingColumnIsNull()
		{
			ResourceTable table = new ResourceTable();
			table.LoadFromXmlNode(Section(Text, "ReportText").FirstChild, "key");

			Assert.Equal(string.Empty, table.GetString("string", 999));
			Assert.Equal(string.Empty, table.GetString("string", ""));
			// No element named title was loaded, so that column is missing and the lookup gives
			// null rather than the empty string.
			Assert.Null(table.GetString("title", 7));
		}

		[Fact]
		public void ClearDropsEarlierEntries()
		{
			ResourceTable table = new ResourceTable();
			table.LoadFromXmlNode(Section(Text, "ReportText").FirstChild, "key");
			table.Clear();
			table.LoadFromXmlNode(Section(Text, "SectionText2").FirstChild, "key");

			Assert.Equal(string.Empty, table.GetString("string", 7));
			Assert.Equal("Infrastructure", table.GetString("string", 8));
		}
	}
}
