/*
 * Base of the typed survey results, each keyed by an identifier and written as a result element.
 * Load reads the identifier and type, creates the subclass that matches the type name and lets it
 * read its own fields. Save writes the element and the identifier, then lets the subclass add its
 * type and value.
 */
using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	public abstract class Result
	{
		public const string RESULT = "result";
		public const string IDENTIFIER = "identifier";
		public const string TYPE = "type";
		public const string TYPE_TEXT = "text";
		public const string TYPE_INTEGER = "integer";
		public const string TYPE_DOUBLE = "double";
		public const string TYPE_CURRENCY = "currency";
		public const string TYPE_BOOLEAN = "boolean";
		public const string VALUE = "value";

		public static Result Load(XmlAccessor xmlAccessor)
		{
			string identifier = xmlAccessor.GetString(IDENTIFIER);
			string type = xmlAccessor.GetString(TYPE);
			// A missing identifier or type, or a type name not handled by the switch below, yields
			// null rather than an exception.
			if (StringUtility.IsEmpty(identifier) || StringUtility.IsEmpty(type))
				return null;

			Result result = null;
			switch (type)
			{
				case TYPE_TEXT:
					result = new ResultText(identifier);
					break;
				case TYPE_INTEGER:
					result = new ResultInteger(identifier);
					break;
				case TYPE_DOUBLE:
					result = new ResultDouble(identifier);
					break;
				case TYPE_CURRENCY:
					result = new ResultCurrency(identifier);
					break;
				case TYPE_BOOLEAN:
					result = new ResultBoolean(identifier);
					break;
			}

			if (result != null)
				result.LoadResult(xmlAccessor);
			return result;
		}

		private string identifier;

		protected abstract void LoadResult(XmlAccessor xmlAccessor);
		protected abstract void SaveResult(System.Xml.XmlTextWriter xmlTextWriter);

		public Result(string identifier)
		{
			this.identifier = identifier;
		}

		public string Identifier
		{
			get
			{
				return identifier;
			}
		}

		public void Save(System.Xml.XmlTextWriter xmlTextWriter)
		{
			xmlTextWriter.WriteStartElement(RESULT);
			xmlTextWriter.WriteElementString(IDENTIFIER, this.identifier);
			// The subclass writes the type element here, so the saved order is identifier, then
			// type, then the value fields.
			SaveResult(xmlTextWriter);
			xmlTextWriter.WriteEndElement();
		}
	}
}
