using System.Windows.Forms;

namespace GALBETEC.Tests
{
	/// <summary>
	/// Finds a control of a type below a parent, depth first, as the tests click through forms.
	/// </summary>
	internal static class ControlSearch
	{
		public static T Find<T>(Control parent) where T : Control
		{
			foreach (Control child in parent.Controls)
			{
				T found = (child as T) ?? Find<T>(child);
				if (found != null)
					return found;
			}
			return null;
		}
	}
}
