/*
 * Drives the library example's window in-process. Each test swaps in an ExampleApplicationManager
 * as the global application manager and shows an ExampleForm. It then finds the hosted controls by
 * walking the control tree, clicks their buttons and checks the status label or the commands the
 * manager reports. The previous manager is put back in a finally block, so a failing assertion
 * never leaves the example manager installed for later tests.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TALBETRA.Controls;
using TALBETRA.Controls.Example;
using Xunit;

namespace GALBETEC.Tests
{
	/// <summary>
	/// Runs the library example's window the way its entry point does and uses the two controls
	/// it hosts.
	/// </summary>
	public class ExampleTests
	{
		/// <summary>
		/// Yields every descendant in pre-order, each child before its own subtree: for a form
		/// holding panel P that holds button B, the order is P, B.
		/// </summary>
		private static IEnumerable<Control> All(Control parent)
		{
			foreach (Control child in parent.Controls)
			{
				yield return child;
				foreach (Control grandChild in All(child))
				{
					yield return grandChild;
				}
			}
		}

		private static Button FindButton(Control parent, string text)
		{
			// Single throws when no button, or more than one, has this exact text, so a renamed or
			// duplicated caption fails the test here instead of clicking the wrong button.
			return All(parent).OfType<Button>().Single(b => b.Text == text);
		}

		[Fact]
		public void FileManagerListsTheExampleSurveysAndItsButtonsRaiseClick()
		{
			ApplicationManager saved = GlobalContext.ApplicationManager;
			GlobalContext.ApplicationManager = new ExampleApplicationManager();
			try
			{
				using (ExampleForm form = new ExampleForm())
				{
					form.Show();
					ExampleFileManagerControl fileManager = All(form).OfType<ExampleFileManagerControl>().Single();
					ListView list = All(fileManager).OfType<ListView>().Single();
					// The items are sorted before comparing, so the assertion does not depend on
					// the order in which the file manager fills the list.
					Assert.Equal(new[] { "Autumn survey", "Spring survey", "Summer survey" },
						list.Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(t => t));

					FindButton(fileManager, "New").PerformClick();
					Assert.Equal("Button clicked: New", form.Controls["labelStatus"].Text);
					FindButton(fileManager, "Delete").PerformClick();
					Assert.Equal("Button clicked: Delete", form.Controls["labelStatus"].Text);
				}
			}
			finally
			{
				GlobalContext.ApplicationManager = saved;
			}
		}

		[Fact]
		public void ReportShowsTheGeneratedPageAndSaveAndUploadReachPerformCommand()
		{
			ApplicationManager saved = GlobalContext.ApplicationManager;
			ExampleApplicationManager applicationManager = new ExampleApplicationManager();
			List<string> commands = new List<string>();
			// Attached before the form exists, so the exact-list assertion below also shows that
			// building and showing the form raised no command.
			applicationManager.CommandPerformed += (sender, e) => commands.Add(e.CommandIdentifier);
			GlobalContext.ApplicationManager = applicationManager;
			try
			{
				using (ExampleForm form = new ExampleForm())
				{
					form.Show();
					SurveyItemControlReport report = All(form).OfType<SurveyItemControlReport>().Single();
					string page = All(report).OfType<TextBox>().Single().Text;
					Assert.Contains("Report: CompleteReport", page);
					Assert.Contains("Survey: ExampleSurvey", page);

					FindButton(report, "Save as...").PerformClick();
					FindButton(report, "Upload...").PerformClick();
					Assert.Equal(new[] { "SaveReport", "UploadReport" }, commands);
					Assert.Equal("Command performed: UploadReport", form.Controls["labelStatus"].Text);
				}
			}
			finally
			{
				GlobalContext.ApplicationManager = saved;
			}
		}
	}
}
