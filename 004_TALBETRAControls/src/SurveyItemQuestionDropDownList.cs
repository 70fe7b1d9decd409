/*
 * Handles a single choice from a list: the items come from the XML, the choice is stored as a text
 * result, and a required question is complete once any result is stored.
 */
using System.Collections;
using System.Xml;
using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	public class SurveyItemQuestionDropDownList : SurveyItemQuestion
	{
		/// <summary>
		/// Filled lazily by LoadItems on first access to Items.
		/// </summary>
		private DropDownListItem[] items = null;

		public SurveyItemQuestionDropDownList(Survey survey, XmlNode xmlNode)
			: base(survey, xmlNode)
		{
		}

		public override bool Complete
		{
			get
			{
				if (!InputRequired) return true;
				return (GetResult() != null);
			}
		}

		public ResultText GetResult() { return Survey.SurveyResults.GetResult(Identifier) as ResultText; }

		public void SetResult(string resultValue)
		{
			ResultText currentResultText = Survey.SurveyResults.GetResult(Identifier) as ResultText;
			// Setting the same text again is ignored, so no change event fires.
			if ((currentResultText != null) && (currentResultText.Value == resultValue)) return;
			Survey.SurveyResults.SetResult(new ResultText(Identifier, resultValue));
		}

		public void ClearResult() { Survey.SurveyResults.Clear(Identifier); }

		public int MaxDropDownItems { get { return XmlAccessor.GetInt32("input/maxdropdownitems"); } }

		public int DropDownWidth { get { return XmlAccessor.GetInt32("input/dropdownwidth"); } }

		public string DefaultItemIdentifier { get { return XmlAccessor.GetString("input/defaultitem/identifier"); } }

		public bool SetsCurrency { get { return XmlAccessor.GetBoolean("input/setscurrency", false); } }

		/// <summary>
		/// When the XML yields no usable items the field stays null, so each access reads the XML
		/// again and returns null.
		/// </summary>
		public DropDownListItem[] Items
		{
			get
			{
				if (items == null) LoadItems();
				return items;
			}
		}

		private void LoadItems()
		{
			ArrayList itemAL = new ArrayList();
			XmlNodeList itemNodeList = XmlNode.SelectNodes("input/items/item");
			foreach (XmlNode itemNode in itemNodeList)
			{
				XmlAccessor itemXmlAccessor = new XmlAccessor(itemNode);
				string identifier = itemXmlAccessor.GetString("identifier");
				InternationalString iString = itemXmlAccessor.GetInternationalString("text");
				// Items missing an identifier or text are skipped rather than added with empty
				// values.
				if (!StringUtility.IsEmpty(identifier) && !iString.IsEmpty()) itemAL.Add(new DropDownListItem(identifier, iString));
			}

			items = itemAL.Count == 0 ? null : (DropDownListItem[])itemAL.ToArray(typeof(DropDownListItem));
		}
	}
}
