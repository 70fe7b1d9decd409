/*
 * Binds a multi-radio question to a SurveyItemControlInputMultiRadio, which holds one radio button
 * per item, shows the stored choice or stores the default item, and writes the chosen item's
 * identifier to the question.
 */
using System;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for SurveyItemControlQuestionMultiRadio.
	/// </summary>
	public class SurveyItemControlQuestionMultiRadio : SurveyItemControlQuestionMulti
	{
		public SurveyItemControlQuestionMultiRadio(SurveyItemQuestionMultiRadio surveyItemQuestionMultiRadio)
			: base(surveyItemQuestionMultiRadio, new SurveyItemControlInputMultiRadio(surveyItemQuestionMultiRadio))
		{
			// Not a tab stop itself, so focus given to the question reaches only a ticked button;
			// an unticked one would tick itself on focus.
			QuestionInputControl.TabStop = false;
		}
	}
}
