/*
 * Binds a multi-check question to a SurveyItemControlInputMultiCheck, which holds one check box per
 * item and stores each tick straight on its item's own result.
 */
using System;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for SurveyItemControlQuestionMultiCheck.
	/// </summary>
	public class SurveyItemControlQuestionMultiCheck : SurveyItemControlQuestionMulti
	{
		public SurveyItemControlQuestionMultiCheck(SurveyItemQuestionMultiCheck surveyItemQuestionMultiCheck)
			: base(surveyItemQuestionMultiCheck, new SurveyItemControlInputMultiCheck(surveyItemQuestionMultiCheck))
		{
		}
	}
}
