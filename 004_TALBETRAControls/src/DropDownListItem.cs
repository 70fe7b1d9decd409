/*
 * Pairs an identifier with multilingual text for list controls; ToString goes through
 * InternationalString's string conversion, so every call shows the current culture's text.
 */
namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for DropDownListItem.
	/// </summary>
	public class DropDownListItem
	{
		string identifier;
		InternationalString text;

		public DropDownListItem(string identifier, InternationalString text)
		{
			this.identifier = identifier;
			this.text = text;
		}

		public string Identifier
		{
			get
			{
				return identifier;
			}
		}

		public InternationalString Text
		{
			get
			{
				return text;
			}
		}

		public override string ToString()
		{
			return text;
		}
	}
}
