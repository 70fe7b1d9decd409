/*
 * Check-box survey item whose title and default come from its XML node. Its checked state is kept
 * in the survey's results under the item's identifier.
 */
using System.Xml;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for MultipleCheckItem.
	/// </summary>
	public class MultiCheckItem: SurveyItem
	{
		public MultiCheckItem(Survey survey, XmlNode xmlNode) : base(survey, xmlNode)
		{
		}

		public InternationalString Title
		{
			get
			{
				return XmlAccessor.GetInternationalString("title/text");
			}
		}

		public bool DefaultValue
		{
			get
			{
				return XmlAccessor.GetBoolean("defaultvalue", false);
			}
		}

		public ResultBoolean GetResult()
		{
			ResultBoolean result = Survey.SurveyResults.GetResult(Identifier) as ResultBoolean;
			// When there is no stored result, or one of another type, the default value is stored
			// and returned, so reading can write a result.
			if (result == null)
				result = SetResult(DefaultValue);

			return result;
		}

		public ResultBoolean SetResult(bool resultValue)
		{
			ResultBoolean result = new ResultBoolean(Identifier, resultValue);
			Survey.SurveyResults.SetResult(result);
			return result;
		}

		public void ClearResult()
		{
			Survey.SurveyResults.Clear(Identifier);
		}

		public override string ToString()
		{
			return Title;
		}
	}
}
