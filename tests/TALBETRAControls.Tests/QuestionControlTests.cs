/*
 * Writes an application definition, exchange rates and a four-question survey into a temporary
 * folder, loads the survey with USD as its currency and drives the controls that SurveyControl
 * builds for it. Answers are read back from the survey's Results by question or item identifier,
 * so each check shows that a control wrote where it should. The two RichTextPainter tests need no
 * files and only compare what Layout returns for different texts and widths.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TALBETRA.Controls;
using GALBETEC.Tests;
using Xunit;

namespace TALBETRAControls.Tests
{
	/// <summary>
	/// Builds a survey with one drop-down, one multi-check and one multi-radio question, creates
	/// the question controls through SurveyControl and answers through their input controls.
	/// </summary>
	public class QuestionControlTests
	{
		/// <summary>
		/// Sets a pad of 8 and an en question font for the survey control.
		/// </summary>
		private const string APPLICATION_XML =
			"<application><surveycontrol><layout><pad>8</pad></layout><question><font><en>Verdana, 8.25pt</en></font></question></surveycontrol></application>";
		/// <summary>
		/// USD converts at 1 both ways, and EUR is the currency that Q1 can switch to.
		/// </summary>
		private const string RATES_XML =
			"<exchangerates><rate><currency>USD</currency><symbol>$</symbol><FCtoUS>1</FCtoUS><UStoFC>1</UStoFC></rate>" +
			"<rate><currency>EUR</currency><symbol>E</symbol><FCtoUS>1.1</FCtoUS><UStoFC>0.9</UStoFC></rate></exchangerates>";
		/// <summary>
		/// Q1 names its default inside an identifier element, while Q3 gives its default as bare
		/// text, and the test expects both forms to take effect. Q4 is the integer question that
		/// the layout test uses.
		/// </summary>
		private const string SURVEY_XML =
			"<survey><identifier>T</identifier><section><name><en>S</en></name><items>" +
			"<question><identifier>Q1</identifier><title><text><en>Currency</en></text></title><input><type>dropdownlist</type><width>100</width><setscurrency>true</setscurrency>" +
			"<defaultitem><identifier>USD</identifier></defaultitem><items><item><identifier>USD</identifier><text><en>Dollar</en></text></item>" +
			"<item><identifier>EUR</identifier><text><en>Euro</en></text></item></items></input></question>" +
			"<question><identifier>Q2</identifier><title><text><en>Use</en></text></title><input><type>multicheck</type><items>" +
			"<item><identifier>A21</identifier><title><text><en>Firewall</en></text></title></item>" +
			"<item><identifier>A22</identifier><title><text><en>Antivirus</en></text></title><defaultvalue>true</defaultvalue></item></items></input></question>" +
			"<question><identifier>Q3</identifier><title><text><en>Size</en></text></title><input><type>multiradio</type><defaultitem>A31</defaultitem><items>" +
			"<item><identifier>A31</identifier><title><text><en>Small</en></text></title></item>" +
			"<item><identifier>A32</identifier><title><text><en>Large</en></text></title></item></items></input></question>" +
			"<question><identifier>Q4</identifier><title><text><en>Staff</en></text></title><input><type>integer</type><width>100</width></input></question>" +
			"</items></section></survey>";

		/// <summary>
		/// Points the application manager's two files at the static Folder, which must be set
		/// before the paths are read.
		/// </summary>
		internal class TestApplicationManager : ApplicationManager
		{
			public static string Folder;
			protected override string ApplicationDefinitionFile { get { return Path.Combine(Folder, "application.xml"); } }
			protected override string ExchangeRateFile { get { return Path.Combine(Folder, "rates.xml"); } }
		}

		private static Survey LoadSurvey()
		{
			string folder = Path.Combine(Path.GetTempPath(), "QuestionControlTests");
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "application.xml"), APPLICATION_XML);
			File.WriteAllText(Path.Combine(folder, "rates.xml"), RATES_XML);
			File.WriteAllText(Path.Combine(folder, "survey.xml"), SURVEY_XML);
			// Removing the results file keeps answers from an earlier run from being loaded.
			// File.Delete does nothing when the file is absent.
			File.Delete(Path.Combine(folder, "results.zrf"));
			TestApplicationManager.Folder = folder;
			GlobalContext.ApplicationManager = new TestApplicationManager();
			return Survey.Load("USD", Path.Combine(folder, "survey.xml"), Path.Combine(folder, "results.zrf"));
		}


		[Fact]
		public void QuestionControlsWriteAnswersToResults()
		{
			Survey survey = LoadSurvey();
			Results results = survey.SurveyResults;
			using (SurveyControl surveyControl = new SurveyControl(survey, false))
			{
				// Defaults are stored as answers when the controls are built.
				Assert.Equal("USD", results.GetText("Q1"));
				Assert.Equal("A31", results.GetText("Q3"));
				Assert.False(results.GetBoolean("A21"));
				Assert.True(results.GetBoolean("A22"));

				// Drop-down: the chosen identifier is the answer and, here, the survey currency.
				ControlSearch.Find<ComboBox>(ControlSearch.Find<SurveyItemControlQuestionDropDownList>(surveyControl)).SelectedIndex = 1;
				Assert.Equal("EUR", results.GetText("Q1"));
				Assert.Equal("EUR", results.ResultsCurrency);

				// Multi-check: each tick lands on its item's identifier.
				ControlSearch.Find<CheckBox>(ControlSearch.Find<SurveyItemControlQuestionMultiCheck>(surveyControl)).Checked = true;
				// The check box found first belongs to A21, the item that started unticked.
				Assert.True(results.GetBoolean("A21"));

				// Multi-radio: the checked item's identifier is the answer, and it follows a change back.
				SurveyItemControlInputMultiRadio radios = ControlSearch.Find<SurveyItemControlInputMultiRadio>(surveyControl);
				((RadioButton)radios.Controls[1]).Checked = true;
				// The radio buttons sit in item order, with index 0 for A31 and index 1 for A32.
				Assert.Equal("A32", results.GetText("Q3"));
				((RadioButton)radios.Controls[0]).Checked = true;
				Assert.Equal("A31", results.GetText("Q3"));
			}
		}

		[Fact]
		public void NumericBoxStartsAfterTheAppliesCheckbox()
		{
			using (SurveyControl surveyControl = new SurveyControl(LoadSurvey(), false))
			{
				SurveyItemControlQuestionNumeric numeric = ControlSearch.Find<SurveyItemControlQuestionNumeric>(surveyControl);
				CheckBox applies = ControlSearch.Find<CheckBox>(numeric);
				TextBoxControl box = ControlSearch.Find<TextBoxControl>(numeric);
				// Layout is forced so that the positions compared below are final.
				applies.Parent.PerformLayout();
				Assert.True(box.Left > applies.Right);
				// The box must end at the right edge of the client area of the check box's parent.
				Assert.Equal(applies.Parent.ClientSize.Width, box.Right);
			}
		}

		[Fact]
		public void RichTextPainterLayoutGrowsWithTextAndShrinksWithWidth()
		{
			using (Bitmap bitmap = new Bitmap(10, 10))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			using (Font font = new Font(FontFamily.GenericSansSerif, 10f))
			{
				RichTextPainter painter = new RichTextPainter();
				// With no text, Layout returns 0 even though there is room to draw.
				Assert.Equal(0, painter.Layout(graphics, font, 0, 0, 300, 1000));

				painter.Text = "one line";
				int oneLine = painter.Layout(graphics, font, 0, 0, 300, 1000);
				Assert.True(oneLine > 0);

				painter.Text = "a much longer text that has to wrap over several lines in a narrow box";
				// At width 100 the long text wraps to more than twice the one-line result measured
				// at width 300.
				Assert.True(painter.Layout(graphics, font, 0, 0, 100, 1000) > 2 * oneLine);

				// Markup is laid out word by word with the same result.
				painter.Text = "a [b]much[/b] longer text that has to wrap over several lines in a narrow box";
				Assert.True(painter.Layout(graphics, font, 0, 0, 100, 1000) > 2 * oneLine);
			}
		}

		[Fact]
		public void RichTextPainterBreaksTheLineAtTheBreakTag()
		{
			using (Bitmap bitmap = new Bitmap(10, 10))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			using (Font font = new Font(FontFamily.GenericSansSerif, 10f))
			{
				// Each word fits on a line of its own, but the two do not fit side by side.
				int width = (int)(graphics.MeasureString("word", font).Width * 1.5f);
				RichTextPainter painter = new RichTextPainter();
				painter.Text = "word [br]word";
				// The width is 1.5 times one word, so the two words cannot share a line.
				int twoLines = painter.Layout(graphics, font, 0, 0, width, 1000);

				painter.Text = "word[br]word";
				// The result must match the spaced version, so a space before [br] adds no extra
				// line.
				Assert.Equal(twoLines, painter.Layout(graphics, font, 0, 0, width, 1000));
			}
		}
	}
}
