/*
 * Handles whole-number answers: typing is limited to digits and control keys, the shown answer
 * falls back to a default, and both answer and override are parsed, range-checked against the XML
 * limits and written only when they change.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace TALBETRA.Controls
{
	public class SurveyItemQuestionInteger : SurveyItemQuestionNumeric
	{
		public SurveyItemQuestionInteger(Survey survey, XmlNode xmlNode)
			: base(survey, xmlNode)
		{
		}

		/// <summary>
		/// Only digits and control keys such as backspace pass, so typed input carries no sign or
		/// separator.
		/// </summary>
		public override bool IsKeyValid(char keyChar) { return char.IsDigit(keyChar) || char.IsControl(keyChar); }

		public override string GetResultString()
		{
			ResultInteger resultInteger = Survey.SurveyResults.GetResult(Identifier) as ResultInteger;
			if (resultInteger == null) resultInteger = Survey.SurveyResults.GetResult(DefaultIdentifier) as ResultInteger;
			return FormatResultString(resultInteger);
		}

		public override bool SetResultString(Form form, string resultString)
		{
			int newResultValue;
			if (!ValidateResultString(form, resultString, out newResultValue)) return false;

			ResultInteger currentResultInteger = Survey.SurveyResults.GetResult(Identifier) as ResultInteger;
			if ((currentResultInteger != null) && (currentResultInteger.Value == newResultValue)) return true;

			Survey.SurveyResults.SetResult(new ResultInteger(Identifier, newResultValue));
			return true;
		}

		public override string GetOverrideResultString() { return FormatResultString(Survey.SurveyResults.GetResult(OverrideIdentifier) as ResultInteger); }

		public override bool SetOverrideResultString(Form form, string resultString)
		{
			int newResultValue;
			if (!ValidateResultString(form, resultString, out newResultValue)) return false;

			// The override is compared before writing, so an unchanged override raises no change
			// event.
			ResultInteger currentResultInteger = Survey.SurveyResults.GetResult(OverrideIdentifier) as ResultInteger;
			if ((currentResultInteger != null) && (currentResultInteger.Value == newResultValue)) return true;

			Survey.SurveyResults.SetResult(new ResultInteger(OverrideIdentifier, newResultValue));
			return true;
		}

		/// <summary>
		/// The limits default to the full int range when the XML gives none.
		/// </summary>
		public int ValidationMinValue { get { return XmlAccessor.GetInt32("input/validation/minvalue", int.MinValue); } }

		public int ValidationMaxValue { get { return XmlAccessor.GetInt32("input/validation/maxvalue", int.MaxValue); } }

		private string FormatResultString(ResultInteger resultInteger)
		{
			if (resultInteger == null) return string.Empty;
			// The "d" format prints plain digits with no group separators, so 1500 shows as
			// "1500".
			return resultInteger.Value.ToString("d");
		}

		/// <summary>
		/// A parse failure, including a value beyond the int range, shows the application's generic
		/// invalid-input text; a range failure shows the question's own error text. Either way the
		/// warning flag is returned.
		/// </summary>
		private bool ValidateResultString(Form form, string resultString, out int resultValue)
		{
			resultValue = 0;
			try
			{
				resultValue = int.Parse(resultString, System.Globalization.NumberStyles.Integer);
				if ((resultValue < ValidationMinValue) || (resultValue > ValidationMaxValue))
				{
					bool warning = ValidationWarning;
					ValidationErrorForm.Show(form, ValidationErrorText, warning);
					return warning;
				}
				return true;
			}
			catch (Exception)
			{
				bool warning = ValidationWarning;
				ValidationErrorForm.Show(form, GlobalContext.ApplicationManager.GetInternationalString("invalidinput"), warning);

				return warning;
			}
		}
	}
}
