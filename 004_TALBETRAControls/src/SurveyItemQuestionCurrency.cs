/*
 * Handles money answers: each value is stored with its currency code, shown in the results
 * currency and culture, and entered text is parsed in that culture and checked against limits from
 * the XML. Stored values in another currency are converted through the application's currency
 * manager before formatting, and a default value with no currency is treated as USD.
 */
using System.Windows.Forms;
using System.Xml;

namespace TALBETRA.Controls
{
	public class SurveyItemQuestionCurrency : SurveyItemQuestionNumeric
	{
		public SurveyItemQuestionCurrency(Survey survey, XmlNode xmlNode)
			: base(survey, xmlNode)
		{
		}

		public string CurrencyIdentifier { get { return Results.CurrencyIdentifier(Identifier); } }

		public string CurrencyOverrideIdentifier { get { return Results.CurrencyIdentifier(OverrideIdentifier); } }

		public override bool IsKeyValid(char keyChar) { return char.IsDigit(keyChar) || char.IsControl(keyChar) || (keyChar == '.') || (keyChar == ',') || (keyChar == '$'); }

		public override string GetResultString()
		{
			double resultValue;
			// A stored currency answer wins over the default; a value stored in a currency other
			// than the results currency is converted first, while a matching currency is shown as
			// stored.
			ResultCurrency resultCurrency = Survey.SurveyResults.GetResult(CurrencyIdentifier) as ResultCurrency;
			if (resultCurrency != null)
			{
				if (resultCurrency.Currency == Survey.SurveyResults.ResultsCurrency)
				{
					resultValue = resultCurrency.Value;
				}
				else
				{
					resultValue = GlobalContext.ApplicationManager.CurrencyManager.Convert(resultCurrency.Value, resultCurrency.Currency, Survey.SurveyResults.ResultsCurrency);
				}
			}
			else
			{
				ResultDouble resultDouble = Survey.SurveyResults.GetResult(DefaultIdentifier) as ResultDouble;
				// No answer and no default gives an empty string, which Complete reads as
				// unanswered.
				if (resultDouble == null) return string.Empty;
				resultValue = GlobalContext.ApplicationManager.CurrencyManager.Convert(resultDouble.Value, "USD", Survey.SurveyResults.ResultsCurrency);
			}

			return FormatResultString(resultValue);
		}

		public override bool SetResultString(Form form, string resultString)
		{
			double newResultValue;
			if (!ValidateResultString(form, resultString, out newResultValue)) return false;

			// The check compares with the result stored under CurrencyIdentifier, where the new
			// value is written in the results currency.
			ResultCurrency currentResultCurrency = Survey.SurveyResults.GetResult(CurrencyIdentifier) as ResultCurrency;
			if ((currentResultCurrency != null) && (currentResultCurrency.Currency == Survey.SurveyResults.ResultsCurrency) && (currentResultCurrency.Value == newResultValue)) return true;
			Survey.SurveyResults.SetResult(new ResultCurrency(CurrencyIdentifier, Survey.SurveyResults.ResultsCurrency, newResultValue));
			return true;
		}

		public override string GetOverrideResultString()
		{
			ResultCurrency resultCurrency = Survey.SurveyResults.GetResult(CurrencyOverrideIdentifier) as ResultCurrency;
			if (resultCurrency == null) return string.Empty;
			return FormatResultString((resultCurrency.Currency == Survey.SurveyResults.ResultsCurrency) ? resultCurrency.Value : GlobalContext.ApplicationManager.CurrencyManager.Convert(resultCurrency.Value, resultCurrency.Currency, Survey.SurveyResults.ResultsCurrency));
		}

		public override bool SetOverrideResultString(Form form, string resultString)
		{
			double newResultValue;
			if (!ValidateResultString(form, resultString, out newResultValue)) return false;
			Survey.SurveyResults.SetResult(new ResultCurrency(CurrencyOverrideIdentifier, Survey.SurveyResults.ResultsCurrency, newResultValue));
			return true;
		}

		/// <summary>
		/// The currency-tagged answer, and the currency-tagged override while override input is on,
		/// both count as this question's results.
		/// </summary>
		protected override bool ResultChangedEventApplies(ResultChangedEventArgs e)
		{
			if (InputOverride && e.ContainsIdentifier(CurrencyOverrideIdentifier))
			{
				return true;
			}
			if (e.ContainsIdentifier(CurrencyIdentifier))
			{
				return true;
			}

			return base.ResultChangedEventApplies(e);
		}

		public double ValidationMinValue { get { return XmlAccessor.GetDouble("input/validation/minvalue", double.MinValue); } }

		public double ValidationMaxValue { get { return XmlAccessor.GetDouble("input/validation/maxvalue", double.MaxValue); } }

		/// <summary>
		/// The "c" format takes symbol, grouping and decimal places from ResultsCultureInfo.
		/// </summary>
		private string FormatResultString(double value) { return value.ToString("c", Survey.SurveyResults.ResultsCultureInfo.NumberFormat); }

		/// <summary>
		/// Returns true for a valid value; for unparsable or out-of-range text it shows the
		/// configured error and returns the warning flag, so a warning-only question still accepts
		/// the entry. After a parse failure resultValue stays 0.0.
		/// </summary>
		private bool ValidateResultString(Form form, string resultString, out double resultValue)
		{
			resultValue = 0.0D;
			try
			{
				// NumberStyles.Currency accepts the culture's currency symbol, group separators
				// and decimals, so "$1,250.50" parses as 1250.5 under a culture whose symbol is
				// "$".
				resultValue = double.Parse(resultString.Trim(), System.Globalization.NumberStyles.Currency, Survey.SurveyResults.ResultsCultureInfo);
				if ((resultValue < ValidationMinValue) || (resultValue > ValidationMaxValue))
				{
					bool warning = ValidationWarning;
					ValidationErrorForm.Show(form, ValidationErrorText, warning);
					return warning;
				}
				return true;
			}
			catch (System.Exception)
			{
				bool warning = ValidationWarning;
				ValidationErrorForm.Show(form, ValidationErrorText, warning);
				return warning;
			}
		}
	}
}
