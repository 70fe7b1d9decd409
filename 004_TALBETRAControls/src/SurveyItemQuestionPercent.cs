/*
 * Handles percentage answers stored as fractions: entered text is divided by 100 before range
 * checking and storing, and the stored value is multiplied by 100 and given a trailing percent
 * sign for display.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace TALBETRA.Controls
{
	public class SurveyItemQuestionPercent : SurveyItemQuestionNumeric
	{
		public SurveyItemQuestionPercent(Survey survey, XmlNode xmlNode)
			: base(survey, xmlNode)
		{
		}

		public override bool IsKeyValid(char keyChar) { return char.IsDigit(keyChar) || char.IsControl(keyChar) || (keyChar == '%') || (keyChar == '.') || (keyChar == ','); }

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
			// Skipping an unchanged value avoids a change event.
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
			// A stored 0.125 yields 12.5 and shows "12.5%"; the default ToString lets the current
			// culture pick the decimal separator.
			return (resultDouble.Value * 100.0D).ToString() + "%";
		}

		/// <summary>
		/// Unparsable or out-of-range text shows the question's error text and returns the warning
		/// flag.
		/// </summary>
		private bool ValidateResultString(Form form, string resultString, out double resultValue)
		{
			resultValue = 0.0D;
			try
			{
				// The percent sign is stripped, so "25%" and "25" both parse to 25 and store 0.25.
				resultValue = double.Parse(resultString.Trim().Replace("%", string.Empty)) / 100.0D;
				// The limits are compared with the fraction, so an XML maximum of 1 caps entry at
				// 100%.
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
