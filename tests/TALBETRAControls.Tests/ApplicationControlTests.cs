/*
 * Each test that needs a definition writes its files into one temporary folder and then replaces
 * the global application manager, so the controls read whatever LoadApplication wrote last. The
 * file manager test uses no definition.
 */
using System.IO;
using System.Windows.Forms;
using TALBETRA.Controls;
using GALBETEC.Tests;
using Xunit;

namespace TALBETRAControls.Tests
{
	/// <summary>
	/// Builds navigator and file manager controls directly from a small application definition.
	/// </summary>
	public class ApplicationControlTests
	{
		private static void LoadApplication(string applicationXml)
		{
			string folder = Path.Combine(Path.GetTempPath(), "ApplicationControlTests");
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "application.xml"), applicationXml);
			// The rates file is written too because the manager resolves its exchange rate path
			// into the same folder. Folder is static and shared with QuestionControlTests, so it
			// is set just before the manager is created.
			File.WriteAllText(Path.Combine(folder, "rates.xml"), "<exchangerates/>");
			QuestionControlTests.TestApplicationManager.Folder = folder;
			GlobalContext.ApplicationManager = new QuestionControlTests.TestApplicationManager();
		}

		private static NavigatorSectionEntry Entry(NavigatorSection section, string text)
		{
			NavigatorSectionEntry entry = new NavigatorSectionEntry();
			entry.Text = new InternationalString(text);
			section.Entries.Add(entry);
			return entry;
		}

		[Fact]
		public void NavigatorBodyKeepsTheHighlightAfterItsSectionIsShownAgain()
		{
			LoadApplication("<application/>");
			NavigatorSection section = new NavigatorSection();
			NavigatorSectionEntry first = Entry(section, "Company");
			NavigatorSectionEntry second = Entry(section, "Staff");
			using (NavigatorSectionBodyControl body = new NavigatorSectionBodyControl())
			{
				// Assigning, clearing and reassigning the section checks that the body still
				// follows entry changes after the section is shown again.
				body.NavigatorSection = section;
				body.NavigatorSection = null;
				body.NavigatorSection = section;

				// Highlighting the second entry clears the first, and the body's entry control at
				// index 1 must reflect the new highlight.
				first.Highlighted = true;
				second.Highlighted = true;
				Assert.False(first.Highlighted);
				Assert.True(second.Highlighted);
				Assert.True(((NavigatorSectionBodyEntryControl)body.Controls[1]).Highlight);
			}
		}

		[Fact]
		public void UnreadableColourAndFontAreReportedAndTheRestLoads()
		{
			// The de font has no numeric size and the link colour is not a readable colour.
			LoadApplication("<application><navigatorsectioncontrol><body><font><en>Verdana, 9pt</en><de>Verdana, abcpt</de></font>" +
				"<linkcolor>Bluish</linkcolor></body></navigatorsectioncontrol></application>");
			using (MessageBoxAnswerer answerer = new MessageBoxAnswerer())
			using (NavigatorSectionBodyControl body = new NavigatorSectionBodyControl())
			{
				// Each bad setting gives one message naming its path, in document order, while the
				// readable 9pt en font still applies.
				Assert.Equal(2, answerer.Texts.Count);
				Assert.Contains("/font", answerer.Texts[0]);
				Assert.Contains("/linkcolor", answerer.Texts[1]);
				Assert.Equal(9f, body.Font.SizeInPoints);
			}
		}

		[Fact]
		public void FileManagerFromTheDesignerConstructorShows()
		{
			using (Form form = new Form())
			{
				form.ShowInTaskbar = false;
				SurveyFileManagerControl fileManager = new SurveyFileManagerControl();
				form.Controls.Add(fileManager);
				// Refresh forces a paint right after Show, so both layout and painting of the
				// control made by the parameterless constructor run.
				form.Show();
				form.Refresh();
				Assert.True(fileManager.Visible);
			}
		}
	}
}
