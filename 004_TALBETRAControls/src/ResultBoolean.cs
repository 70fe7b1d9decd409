/*
 * Yes/no survey result that stores a single flag. It is saved as type boolean with a lowercase
 * true or false value and is read back through XmlAccessor.GetBoolean.
 */
namespace TALBETRA.Controls
{
	public class ResultBoolean : Result
	{
		private bool resultValue;

		public ResultBoolean(string identifier) : base(identifier)
		{
		}

		public ResultBoolean(string identifier, bool resultValue) : this(identifier)
		{
			this.resultValue = resultValue;
		}

		public override bool Equals(object obj)
		{
			if (obj == null || ! (obj is ResultBoolean))
				return false;
			// Equality looks only at the value, so two yes/no results with different identifiers
			// compare equal.
			return (((ResultBoolean) obj).Value == this.Value);
		}

		public override int GetHashCode()
		{
			// Follows Equals: equal values give equal hash codes.
			return resultValue.GetHashCode();
		}

		public bool Value
		{
			get
			{
				return resultValue;
			}
		}

		protected override void LoadResult(XmlAccessor xmlAccessor)
		{
			this.resultValue = xmlAccessor.GetBoolean(Result.VALUE);
		}

		protected override void SaveResult(System.Xml.XmlTextWriter xmlTextWriter)
		{
			xmlTextWriter.WriteElementString(Result.TYPE, Result.TYPE_BOOLEAN);
			xmlTextWriter.WriteElementString(Result.VALUE, resultValue ? "true" : "false");
		}
	}
}
