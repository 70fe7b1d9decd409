/*
 * The survey file manager as the example uses it. SurveyFileManagerControl reads its settings under
 * RootPath but leaves RootPath to the caller, so this subclass names the part of the example's
 * definition file that holds them. The Open button is shown.
 */
using System;

namespace TALBETRA.Controls.Example
{
	/// <summary>
	/// Survey file manager reading its settings from /application/surveyfilemanagercontrol.
	/// </summary>
	public class ExampleFileManagerControl : SurveyFileManagerControl
	{
		public ExampleFileManagerControl(string directory)
			: base(directory, true)
		{
		}

		protected override string RootPath
		{
			get
			{
				return "/application/surveyfilemanagercontrol";
			}
		}
	}
}
