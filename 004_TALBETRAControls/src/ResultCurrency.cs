/*
 * Money result made of a currency string and an amount. It is saved as type currency followed by
 * currency and value elements, and both fields are read back from elements with those names.
 */
using System.Globalization;

namespace TALBETRA.Controls
{
	public class ResultCurrency : Result
	{
		private const string CURRENCY = "currency";
		private string currency;
		private double resultValue;

		public ResultCurrency(string identifier) : base(identifier)
		{
		}

		public ResultCurrency(string identifier, string currency, double resultValue) : this(identifier)
		{
			this.currency = currency;
			this.resultValue = resultValue;
		}

		public string Currency
		{
			get
			{
				return currency;
			}
		}

		public double Value
		{
			get
			{
				return resultValue;
			}
		}

		public override bool Equals(object obj)
		{
			if (obj == null || ! (obj is ResultCurrency))
				return false;
			ResultCurrency resultCurrency = (ResultCurrency) obj;
			// Two results are equal only when both the amount and the currency match, whatever
			// their identifiers; the amounts are compared as exact doubles.
			return resultCurrency.Value == this.Value && resultCurrency.Currency == this.Currency;
		}

		public override int GetHashCode()
		{
			// Follows Equals: equal amounts in the same currency give equal hash codes.
			return resultValue.GetHashCode() ^ (currency == null ? 0 : currency.GetHashCode());
		}

		protected override void LoadResult(XmlAccessor xmlAccessor)
		{
			this.currency = xmlAccessor.GetString(ResultCurrency.CURRENCY);
			this.resultValue = xmlAccessor.GetDouble(Result.VALUE);
		}

		protected override void SaveResult(System.Xml.XmlTextWriter xmlTextWriter)
		{
			xmlTextWriter.WriteElementString(Result.TYPE, ResultCurrency.TYPE_CURRENCY);
			xmlTextWriter.WriteElementString(ResultCurrency.CURRENCY, currency);
			// Invariant culture keeps the decimal point fixed, so an amount of 1234.5 is written
			// as 1234.5 even where the user's locale uses a comma.
			xmlTextWriter.WriteElementString(Result.VALUE, resultValue.ToString(CultureInfo.InvariantCulture));
		}
	}
}
