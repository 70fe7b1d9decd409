/*
 * Adds nothing to the base question; only its type differs.
 */
using System.Xml;

namespace TALBETRA.Controls
{
	public class SurveyItemQuestionCompound : SurveyItemQuestion
	{
		public SurveyItemQuestionCompound(Survey survey, XmlNode xmlNode)
			: base(survey, xmlNode)
		{
		}
	}
}
