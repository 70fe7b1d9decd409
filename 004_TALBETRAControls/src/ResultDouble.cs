/*
 * Decimal number result, saved as type double with its value as invariant-culture text and read
 * back with XmlAccessor.GetDouble.
 */
using System.Globalization;

namespace TALBETRA.Controls
{
	public class ResultDouble : Result
	{
		private double resultValue;

		public ResultDouble(string identifier) : base(identifier)
		{
		}

		public ResultDouble(string identifier, double resultValue) : this(identifier)
		{
			this.resultValue = resultValue;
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
			if (obj == null || ! (obj is ResultDouble))
				return false;
			// Only the values are compared, not the identifiers, and the == test is exact, so a
			// result holding 0.1 + 0.2 does not equal one holding 0.3.
			return (((ResultDouble) obj).Value == this.Value);
		}

		public override int GetHashCode()
		{
			// Follows Equals: equal values give equal hash codes.
			return resultValue.GetHashCode();
		}

		protected override void LoadResult(XmlAccessor xmlAccessor)
		{
			this.resultValue = xmlAccessor.GetDouble(Result.VALUE);
		}

		protected override void SaveResult(System.Xml.XmlTextWriter xmlTextWriter)
		{
			xmlTextWriter.WriteElementString(Result.TYPE, Result.TYPE_DOUBLE);
			// Invariant formatting writes 2.5 rather than 2,5, so the saved text does not depend
			// on the user's locale.
			xmlTextWriter.WriteElementString(Result.VALUE, resultValue.ToString(CultureInfo.InvariantCulture));
		}
	}
}
