/*
 * A survey item whose only added data is a localized text, read through the inherited XmlAccessor
 * under the key "text".
 */
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;

using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for SurveyItemExplanation.
	/// </summary>
	public class SurveyItemExplanation : SurveyItem
	{
		public SurveyItemExplanation(Survey survey, XmlNode xmlNode)
			: base(survey, xmlNode)
		{
		}

		public InternationalString Text
		{
			get
			{
				return XmlAccessor.GetInternationalString("text");
			}
		}
	}
}
