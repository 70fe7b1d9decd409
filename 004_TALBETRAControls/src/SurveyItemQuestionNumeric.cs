/*
 * Sets the common shape of number-like questions: subclasses parse, validate and format their own
 * answer strings, while this class decides completeness and gates the clear and set calls on the
 * override and applies settings from the XML.
 */
using System.Windows.Forms;
using System.Xml;
using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	public abstract class SurveyItemQuestionNumeric : SurveyItemQuestionOverridable
	{
		public SurveyItemQuestionNumeric(Survey survey, XmlNode xmlNode)
			: base(survey, xmlNode)
		{
		}

		public bool InputReadOnly { get { return XmlAccessor.GetBoolean("input/readonly"); } }

		public override bool Complete
		{
			get
			{
				// The checks run in order: an optional question, one using override input, or one
				// whose applies answer is missing or false counts as complete; only otherwise must
				// the formatted answer be non-empty.
				if (!InputRequired) return true;
				if (InputOverride) return true;
				if (InputApplies)
				{
					ResultBoolean appliesResult = GetAppliesResult();
					if ((appliesResult == null) || (appliesResult.Value == false)) return true;
				}
				return !StringUtility.IsEmpty(GetResultString());
			}
		}

		public InternationalString ValidationErrorText
		{
			get
			{
				InternationalString s = XmlAccessor.GetInternationalString("input/validation/errortext");
				// An empty error text in the XML falls back to a fixed English message.
				return (s.Length == 0) ? new InternationalString("Invalid value.") : s;
			}
		}

		public bool ValidationWarning { get { return XmlAccessor.GetBoolean("input/validation/warning", false); } }

		/// <summary>
		/// While override input is on, the regular answer is left alone; only the override answer
		/// can be cleared.
		/// </summary>
		public void ClearResult() { if (!InputOverride) Survey.SurveyResults.Clear(Identifier); }
		public void ClearOverrideResult() { if (InputOverride) Survey.SurveyResults.Clear(OverrideIdentifier); }

		public ResultBoolean GetAppliesResult() { return Survey.SurveyResults.GetResult(AppliesIdentifier) as ResultBoolean; }
		public void SetAppliesResult(bool resultValue) { if (InputApplies) Survey.SurveyResults.SetResult(new ResultBoolean(AppliesIdentifier, resultValue)); }
		public void ClearAppliesResult() { if (InputApplies) Survey.SurveyResults.Clear(AppliesIdentifier); }

		public abstract bool IsKeyValid(char keyChar);

		public abstract string GetResultString();
		public abstract bool SetResultString(Form form, string resultString);

		public abstract string GetOverrideResultString();
		public abstract bool SetOverrideResultString(Form form, string resultString);
	}
}
