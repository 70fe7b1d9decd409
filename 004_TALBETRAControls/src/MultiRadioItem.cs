/*
 * Radio-option survey item that exposes its localized title from title/text and uses it as its
 * string form.
 */
using System.Xml;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for MultiRadioItem.
	/// </summary>
	public class MultiRadioItem: SurveyItem
	{
		public MultiRadioItem(Survey survey, XmlNode xmlNode) : base(survey, xmlNode)
		{
		}

		public InternationalString Title
		{
			get
			{
				return XmlAccessor.GetInternationalString("title/text");
			}
		}

		public override string ToString()
		{
			return Title;
		}
	}
}
