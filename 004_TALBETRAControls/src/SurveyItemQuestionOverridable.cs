/*
 * Extends the base question with an override answer and an applies flag, each stored under its own
 * identifier derived from Identifier, while the XML decides whether either is in use.
 */
using System.Xml;

namespace TALBETRA.Controls
{
	public class SurveyItemQuestionOverridable : SurveyItemQuestion
	{
		public SurveyItemQuestionOverridable(Survey survey, XmlNode xmlNode)
			: base(survey, xmlNode)
		{
		}

		public string OverrideIdentifier { get { return Results.OverrideIdentifier(Identifier); } }

		public string AppliesIdentifier { get { return Results.AppliesIdentifier(Identifier); } }

		public bool InputOverride { get { return XmlAccessor.GetBoolean("input/override", false); } }

		public bool InputApplies { get { return XmlAccessor.GetBoolean("input/applies", true); } }

		/// <summary>
		/// Changes to the override answer notify listeners only when the XML turns override input
		/// on.
		/// </summary>
		protected override bool ResultChangedEventApplies(ResultChangedEventArgs e)
		{
			if (InputOverride && e.ContainsIdentifier(OverrideIdentifier))
			{
				return true;
			}

			return base.ResultChangedEventApplies(e);
		}
	}
}
