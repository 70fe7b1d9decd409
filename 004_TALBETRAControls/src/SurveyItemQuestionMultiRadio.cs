/*
 * Handles a single choice among radio items read once from the XML, storing the choice as a text
 * result and judging completeness by the enabled and visible flags as well as by the stored text.
 */
using System.Collections;
using System.Xml;
using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	public class SurveyItemQuestionMultiRadio : SurveyItemQuestion
	{
		private MultiRadioItem[] items;

		public SurveyItemQuestionMultiRadio(Survey survey, XmlNode xmlNode)
			: base(survey, xmlNode)
		{
			LoadItems();
		}

		public MultiRadioItem[] Items { get { return items; } }

		public string DefaultItem { get { return XmlAccessor.GetString("input/defaultitem"); } }

		public override bool Complete
		{
			get
			{
				if (!InputRequired) return true;

				// A required question counts as complete while it is explicitly disabled or
				// hidden; a missing flag counts as enabled and visible.
				ResultBoolean enabledResult = GetEnabled();
				if ((enabledResult != null) && (!enabledResult.Value)) return true;

				ResultBoolean visibleResult = GetVisible();
				if ((visibleResult != null) && (!visibleResult.Value)) return true;

				ResultText resultText = GetResult();
				// A stored empty string still counts as unanswered, because GetResultString must
				// be non-empty.
				return (resultText == null) ? false : !StringUtility.IsEmpty(GetResultString());
			}
		}

		public ResultText GetResult() { return Survey.SurveyResults.GetResult(Identifier) as ResultText; }

		public void SetResult(string resultValue)
		{
			ResultText currentResultText = Survey.SurveyResults.GetResult(Identifier) as ResultText;
			// The same value is ignored, so no change event fires.
			if ((currentResultText != null) && (currentResultText.Value == resultValue)) return;
			Survey.SurveyResults.SetResult(new ResultText(Identifier, resultValue));
		}

		public void ClearResult() { Survey.SurveyResults.Clear(Identifier); }

		private void LoadItems()
		{
			ArrayList multiRadioItemAL = new ArrayList();
			XmlNodeList multiRadioItemNodeList = XmlNode.SelectNodes("input/items/item");
			foreach (XmlNode multiRadioItemNode in multiRadioItemNodeList) multiRadioItemAL.Add(new MultiRadioItem(Survey, multiRadioItemNode));
			// No items leaves Items null.
			items = multiRadioItemAL.Count == 0 ? null : (MultiRadioItem[])multiRadioItemAL.ToArray(typeof(MultiRadioItem));
		}

		public string GetResultString()
		{
			ResultText resultText = Survey.SurveyResults.GetResult(Identifier) as ResultText;
			return (resultText == null) ? string.Empty : resultText.Value;
		}
	}
}
