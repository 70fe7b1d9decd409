/*
 * Checks that the tab control's SelectionChanged event reports the sender together with the
 * previous and new page, whether the selection is made through SelectedTab or through a page's
 * Selected property.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;
using TabControl = TALBETRA.UI.Controls.TabControl;
using TabPage = TALBETRA.UI.Controls.TabPage;

namespace TALBETRAControls.Tests
{
	public class TabControlTests
	{
		[Fact]
		public void SelectionChangedPassesOldAndNewPage()
		{
			TabControl tabs = new TabControl();
			TabPage summary = new TabPage();
			TabPage complete = new TabPage();
			TabPage compare = new TabPage();
			tabs.TabPages.AddRange(new TabPage[] { summary, complete, compare });

			// Each event is recorded as an old/new pair and checked after the form is gone.
			List<TabPage[]> changes = new List<TabPage[]>();
			tabs.SelectionChanged += delegate(TabControl sender, TabPage oldPage, TabPage newPage)
			{
				Assert.Same(tabs, sender);
				changes.Add(new TabPage[] { oldPage, newPage });
			};

			using (Form form = new Form())
			{
				form.ShowInTaskbar = false;
				form.Controls.Add(tabs);
				form.Show();

				tabs.SelectedTab = complete;
				compare.Selected = true;
				// Choosing the page that already shows is no change.
				tabs.SelectedTab = compare;
			}

			// Only two changes are expected: showing the form with summary already selected raises
			// none, and reselecting compare raises none.
			Assert.Equal(2, changes.Count);
			Assert.Same(summary, changes[0][0]);
			Assert.Same(complete, changes[0][1]);
			Assert.Same(complete, changes[1][0]);
			Assert.Same(compare, changes[1][1]);
		}
	}
}
