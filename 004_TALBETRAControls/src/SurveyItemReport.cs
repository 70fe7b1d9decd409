/*
 * Represents a report entry that reads only its title text from the XML.
 */
using System.Xml;

namespace TALBETRA.Controls
{
	public class SurveyItemReport : SurveyItem
	{
		public SurveyItemReport(Survey survey, XmlNode xmlNode)
			: base(survey, xmlNode)
		{
		}

		public InternationalString Title { get { return XmlAccessor.GetInternationalString("title/text"); } }
	}
}
