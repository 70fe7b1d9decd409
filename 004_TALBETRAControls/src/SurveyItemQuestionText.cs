/*
 * Handles free-text answers stored as text results; a required question is complete once any text
 * result exists, even an empty one.
 */
using System.Xml;

namespace TALBETRA.Controls
{
	public class SurveyItemQuestionText : SurveyItemQuestion
	{
		public SurveyItemQuestionText(Survey survey, XmlNode xmlNode)
			: base(survey, xmlNode)
		{
		}

		public bool InputReadOnly { get { return XmlAccessor.GetBoolean("input/readonly"); } }

		public override bool Complete
		{
			get
			{
				if (!InputRequired) return true;
				return (GetResult() != null);
			}
		}

		public ResultText GetResult() { return Survey.SurveyResults.GetResult(Identifier) as ResultText; }
		
		public void SetResult(string resultValue)
		{
			ResultText currentResultText = Survey.SurveyResults.GetResult(Identifier) as ResultText;
			// Writing the same text again is skipped, so listeners see no change event.
			if ((currentResultText != null) && (currentResultText.Value == resultValue)) return;
			Survey.SurveyResults.SetResult(new ResultText(Identifier, resultValue));
		}

		public void ClearResult() { Survey.SurveyResults.Clear(Identifier); }
	}
}
