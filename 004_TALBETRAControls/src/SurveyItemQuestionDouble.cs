/*
 * Handles plain decimal answers stored as doubles: the shown answer falls back to a default value
 * and uses the current culture's number format, and entered text must parse as a number and fall
 * within the XML limits.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace TALBETRA.Controls
{
	public class SurveyItemQuestionDouble : SurveyItemQuestionNumeric
	{
		public SurveyItemQuestionDouble(Survey survey, XmlNode xmlNode)
			: base(survey, xmlNode)
		{
		}

		public override bool IsKeyValid(char keyChar) { return char.IsDigit(keyChar) || char.IsControl(keyChar) || (keyChar == '.') || (keyChar == ','); }

		/// <summary>
		/// The question's own answer is preferred; the default is shown only while no answer is
		/// stored.
		/// </summary>
		public override string GetResultString()
		{
			ResultDouble resultDouble = Survey.SurveyResults.GetResult(Identifier) as ResultDouble;
			if (resultDouble == null) resultDouble = Survey.SurveyResults.GetResult(DefaultIdentifier) as ResultDouble;
			return FormatResultString(resultDouble);
		}

		public override bool SetResultString(Form form, string resultString)
		{
			double newResultValue;
			if (!ValidateResultString(form, resultString, out newResultValue)) return false;

			ResultDouble currentResultDouble = Survey.SurveyResults.GetResult(Identifier) as ResultDouble;
			// An unchanged value is not written again, so no change event is raised for it.
			if ((currentResultDouble != null) && (currentResultDouble.Value == newResultValue)) return true;

			Survey.SurveyResults.SetResult(new ResultDouble(Identifier, newResultValue));
			return true;
		}

		public override string GetOverrideResultString() { return FormatResultString(Survey.SurveyResults.GetResult(OverrideIdentifier) as ResultDouble); }

		public override bool SetOverrideResultString(Form form, string resultString)
		{
			double newResultValue;
			if (!ValidateResultString(form, resultString, out newResultValue)) return false;
			Survey.SurveyResults.SetResult(new ResultDouble(OverrideIdentifier, newResultValue));
			return true;
		}

		public double ValidationMinValue { get { return XmlAccessor.GetDouble("input/validation/minvalue", double.MinValue); } }

		public double ValidationMaxValue { get { return XmlAccessor.GetDouble("input/validation/maxvalue", double.MaxValue); } }

		private string FormatResultString(ResultDouble resultDouble)
		{
			if (resultDouble == null) return string.Empty;
			// The "n" format uses the current culture, so 1234.5 shows as 1,234.50 under en-US.
			return resultDouble.Value.ToString("n");
		}

		/// <summary>
		/// Unparsable or out-of-range text shows the configured error, and the warning flag then
		/// decides the return value; true lets the caller store the value anyway.
		/// </summary>
		private bool ValidateResultString(Form form, string resultString, out double resultValue)
		{
			resultValue = 0.0D;
			try
			{
				resultValue = double.Parse(resultString.Trim(), System.Globalization.NumberStyles.Number);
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
				ValidationErrorForm.Show(form, ValidationErrorText, warning);
				return warning;
			}
		}
	}
}
