/*
 * Base for survey items: binds one item's XML node to its survey and reads the node's fields
 * through an XmlAccessor. The identifier is read from the node on every access and keys the item's
 * stored result.
 */
using System.Xml;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for SurveyItem.
	/// </summary>
	public class SurveyItem
	{
		Survey survey;
		XmlNode xmlNode;
		XmlAccessor xmlAccessor;

		public SurveyItem(Survey survey, XmlNode xmlNode)
		{
			this.survey = survey;
			this.xmlNode = xmlNode;
			this.xmlAccessor = new XmlAccessor(xmlNode);
		}

		public Survey Survey
		{
			get
			{
				return survey;
			}
		}

		public XmlNode XmlNode
		{
			get
			{
				return xmlNode;
			}
		}

		public XmlAccessor XmlAccessor
		{
			get
			{
				return xmlAccessor;
			}
		}

		public string Identifier
		{
			get
			{
				return XmlAccessor.GetString("identifier");
			}
		}
	}
}
