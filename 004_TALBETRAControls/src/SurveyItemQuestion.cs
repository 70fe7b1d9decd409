/*
 * Provides the shared base for every question: settings such as layout, title, input and help are
 * read from the question's XML node through XmlAccessor on each property access, while enabled and
 * visible flags live as boolean results in the survey's shared result set under identifiers
 * derived from Identifier. The constructor subscribes to the result set's change event.
 * ResultChanged is raised only when a changed identifier belongs to this question, and subclasses
 * widen that test by overriding ResultChangedEventApplies.
 */
using System;
using System.Xml;

namespace TALBETRA.Controls
{
	public class SurveyItemQuestion : SurveyItem
	{
		public event EventHandler ResultChanged;

		public SurveyItemQuestion(Survey survey, XmlNode xmlNode)
			: base(survey, xmlNode)
		{
			// Every question hears every change in the result set; the filter in
			// SurveyResults_ResultChanged keeps unrelated changes from reaching this question's
			// listeners.
			survey.SurveyResults.ResultChanged += new ResultChangedEventHandler(SurveyResults_ResultChanged);
		}

		public string DefaultIdentifier { get { return Results.DefaultIdentifier(Identifier); } }

		public string EnabledIdentifier { get { return Results.EnabledIdentifier(Identifier); } }

		public string VisibleIdentifier { get { return Results.VisibleIdentifier(Identifier); } }

		/// <summary>
		/// Plain questions always count as complete; types with required input override this.
		/// </summary>
		public virtual bool Complete { get { return true; } }

	    public InternationalString Number { get { return XmlAccessor.GetInternationalString("number"); } }

		public int Level { get { return XmlAccessor.GetInt32("level", 0); } }

		public bool SubQuestion { get { return XmlAccessor.GetBoolean("subquestion", false); } }

		public InternationalString Title { get { return XmlAccessor.GetInternationalString("title/text"); } }

		/// <summary>
		/// With no maximum width in the XML the title is unbounded (int.MaxValue).
		/// </summary>
		public int MaximumTitleWidth { get { return XmlAccessor.GetInt32("title/maximumwidth", int.MaxValue); } }

		public string InputType { get { return XmlAccessor.GetString("input/type"); } }

		public bool InputRequired { get { return XmlAccessor.GetBoolean("input/required"); } }

		public int InputWidth { get { return XmlAccessor.GetInt32("input/width"); } }

		public string InputLayout { get { return XmlAccessor.GetString("input/layout"); } }

		public bool HelpLayout { get { return XmlAccessor.GetBoolean("help/layout", false); } }

		public bool HelpVisible { get { return XmlAccessor.GetBoolean("help/visible", false); } }

		public bool BestPracticesLayout { get { return XmlAccessor.GetBoolean("bestpractices/layout", false); } }

		public bool BestPracticesVisible { get { return XmlAccessor.GetBoolean("bestpractices/visible", false); } }

		public InternationalString HelpText { get { return XmlAccessor.GetInternationalString("help/text"); } }

		public string BestPracticesIdentifier { get { return XmlAccessor.GetString("bestpractices/identifier"); } }

		/// <summary>
		/// Returns null when no flag is stored or the stored result is not a ResultBoolean, so
		/// callers must treat null as "not set" rather than as false.
		/// </summary>
		public ResultBoolean GetEnabled() { return Survey.SurveyResults.GetResult(EnabledIdentifier) as ResultBoolean; }
		public void SetEnabled(bool enabledValue) { Survey.SurveyResults.SetResult(new ResultBoolean(EnabledIdentifier, enabledValue)); }
		public void ClearEnabled() { Survey.SurveyResults.Clear(EnabledIdentifier); }

		public ResultBoolean GetVisible() { return Survey.SurveyResults.GetResult(VisibleIdentifier) as ResultBoolean; }
		public void SetVisible(bool visibleValue) { Survey.SurveyResults.SetResult(new ResultBoolean(VisibleIdentifier, visibleValue)); }
		public void ClearVisible() { Survey.SurveyResults.Clear(VisibleIdentifier); }

		/// <summary>
		/// A change to the answer, its default, or its enabled or visible flag all count as
		/// affecting this question.
		/// </summary>
		protected virtual bool ResultChangedEventApplies(ResultChangedEventArgs e)
		{
			return (e.ContainsIdentifier(Identifier) ||
				e.ContainsIdentifier(DefaultIdentifier) ||
				e.ContainsIdentifier(EnabledIdentifier) ||
				e.ContainsIdentifier(VisibleIdentifier));
		}

		protected virtual void OnResultChanged(EventArgs e)
		{
			if (ResultChanged != null) ResultChanged(this, e);
		}

		private void SurveyResults_ResultChanged(object sender, ResultChangedEventArgs e)
		{
			if (ResultChangedEventApplies(e))
			{
				OnResultChanged(EventArgs.Empty);
			}
		}
	}
}
