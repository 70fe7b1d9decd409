/*
 * Whole-number result, saved as type integer with an invariant-culture value and read back with
 * XmlAccessor.GetInt32.
 */
using System.Globalization;

namespace TALBETRA.Controls
{
	public class ResultInteger : Result
	{
		private int resultValue;

		public ResultInteger(string identifier) : base(identifier)
		{
		}

		public ResultInteger(string identifier, int resultValue) : this(identifier)
		{
			this.resultValue = resultValue;
		}

		public int Value
		{
			get
			{
				return resultValue;
			}
		}

		public override bool Equals(object obj)
		{
			if (obj == null || ! (obj is ResultInteger))
				return false;
			// Only the values are compared, so two results with different identifiers but the same
			// number are equal.
			return (((ResultInteger) obj).Value == this.Value);
		}

		public override int GetHashCode()
		{
			// Follows Equals: equal values give equal hash codes.
			return resultValue.GetHashCode();
		}

		protected override void LoadResult(XmlAccessor xmlAccessor)
		{
			this.resultValue = xmlAccessor.GetInt32(Result.VALUE);
		}

		protected override void SaveResult(System.Xml.XmlTextWriter xmlTextWriter)
		{
			xmlTextWriter.WriteElementString(Result.TYPE, Result.TYPE_INTEGER);
			// Invariant culture writes a negative number with a plain leading minus sign, for
			// example -42, whatever the user's locale.
			xmlTextWriter.WriteElementString(Result.VALUE, resultValue.ToString(CultureInfo.InvariantCulture));
		}
	}
}
