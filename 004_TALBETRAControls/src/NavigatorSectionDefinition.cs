/*
 * Holds only the localized title of a navigator section definition.
 */
using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	public class NavigatorSectionDefinition
	{
		private InternationalString title;

		public NavigatorSectionDefinition()
		{
		}

		public InternationalString Title
		{
			get
			{
				return title;
			}
			set
			{
				title = value;
			}
		}
	}
}
