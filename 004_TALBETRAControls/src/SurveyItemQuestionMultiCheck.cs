/*
 * Builds a multi-check question whose items are read once from the XML in the constructor; each
 * item wraps its own node and the survey.
 */
using System.Collections;
using System.Xml;

namespace TALBETRA.Controls
{
	public class SurveyItemQuestionMultiCheck : SurveyItemQuestion
	{
		private MultiCheckItem[] items;

		public SurveyItemQuestionMultiCheck(Survey survey, XmlNode xmlNode)
			: base(survey, xmlNode)
		{
			LoadItems();
			survey.SurveyResults.ResultChanged += new ResultChangedEventHandler(SurveyResults_ResultChanged);
		}

		public MultiCheckItem[] Items { get { return items; } }

		private void LoadItems()
		{
			ArrayList multiCheckItemAL = new ArrayList();
			XmlNodeList multiCheckItemNodeList = XmlNode.SelectNodes("input/items/item");
			foreach (XmlNode multiCheckItemNode in multiCheckItemNodeList) multiCheckItemAL.Add(new MultiCheckItem(Survey, multiCheckItemNode));
			// An empty item list leaves Items null rather than an empty array, so callers must
			// check for null.
			items = multiCheckItemAL.Count == 0 ? null : (MultiCheckItem[])multiCheckItemAL.ToArray(typeof(MultiCheckItem));
		}

		private void SurveyResults_ResultChanged(object sender, ResultChangedEventArgs e)
		{
		}
	}
}
