/*
 * Builds reports from the DiDi package against fixed answers and checks the HTML they contain,
 * then checks the ordering rules behind the complete report without any files. The constructor
 * scores everything once, so every report in a test reads the same partner, profile and survey
 * results. Report takes a report type, a template and optional parameter results and returns the
 * text written; the marker test passes a template of its own. ReportRuleTests builds rank entries
 * and a section tree directly and checks their banding and order.
 */
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using GALBETEC.Report;
using ReportPackage;
using TALBETRA.Controls;
using Xunit;

namespace GALBETEC.Tests
{
	/// <summary>
	/// Reports made by the report package from the shipped package data: the profile and
	/// assessment answers of the worked example in DiDi-Tables.xml are scored by the calculations
	/// package, then DoReportEx writes the report into a temporary folder.
	/// </summary>
	public class ReportTests : IDisposable
	{
		/// <summary>
		/// Profile answers as question id and chosen answer id; Q144 holds the company name the
		/// reports show.
		/// </summary>
		private const string PROFILE =
			"<results><identifier>CompanyProfile</identifier><currency>USD</currency><complete>true</complete><items>" +
			"<result><identifier>Q144</identifier><type>text</type><value>Acme Ltd</value></result>" +
			"<result><identifier>Q301</identifier><type>text</type><value>A3012</value></result>" +
			"<result><identifier>Q401</identifier><type>text</type><value>A4013</value></result>" +
			"<result><identifier>Q501</identifier><type>text</type><value>A5012</value></result>" +
			"<result><identifier>Q601</identifier><type>text</type><value>A6011</value></result>" +
			"<result><identifier>Q701</identifier><type>text</type><value>A7011</value></result>" +
			"</items></results>";
		/// <summary>
		/// Assessment answers; A13011 and A13012 are answered as booleans rather than with an
		/// answer id.
		/// </summary>
		private const string ASSESSMENT =
			"<results><identifier>DiDi</identifier><currency>USD</currency><complete>true</complete><items>" +
			"<result><identifier>Q1201</identifier><type>text</type><value>A12012</value></result>" +
			"<result><identifier>Q1202</identifier><type>text</type><value>A12022</value></result>" +
			"<result><identifier>A13011</identifier><type>boolean</type><value>true</value></result>" +
			"<result><identifier>A13012</identifier><type>boolean</type><value>false</value></result>" +
			"<result><identifier>Q1601</identifier><type>text</type><value>A16012</value></result>" +
			"<result><identifier>Q1602</identifier><type>text</type><value>A16021</value></result>" +
			"<result><identifier>Q1901</identifier><type>text</type><value>A19011</value></result>" +
			"<result><identifier>Q2001</identifier><type>text</type><value>A20012</value></result>" +
			"<result><identifier>Q2301</identifier><type>text</type><value>A23012</value></result>" +
			"</items></results>";

		private ApplicationManager previousManager;
		private string previousCulture;
		private string folder;
		private Survey survey;
		private Results partner;
		private Results profile;

		public ReportTests()
		{
			previousManager = GlobalContext.ApplicationManager;
			GlobalContext.ApplicationManager = new GALBETECApplicationManager();
			previousCulture = GlobalContext.ApplicationManager.CurrentCulture;
			// The templates and report text used are English; Dispose sets the culture back on
			// this manager before restoring the previous one.
			GlobalContext.ApplicationManager.CurrentCulture = "en";

			// A fixed folder is emptied first so files from an earlier run cannot satisfy the
			// checks for written images.
			folder = Path.Combine(Path.GetTempPath(), "ReportTests");
			if (Directory.Exists(folder))
				Directory.Delete(folder, true);
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "profile.zrf"), PROFILE);
			File.WriteAllText(Path.Combine(folder, "assessment.zrf"), ASSESSMENT);

			string didi = Path.Combine(GlobalContext.PackagesDirectory, "Didi");
			survey = Survey.Load("USD", Path.Combine(didi, "DiDi-Survey.xml"), Path.Combine(didi, "DiDi-Tables.zdt"),
				Path.Combine(folder, "assessment.zrf"), null, null, null);
			partner = new Results(null, "USD", true);
			profile = new Results(Path.Combine(folder, "profile.zrf"), "USD", false);
			// Scoring runs once here, before any report is made; the reports take the same four
			// objects.
			new CalculationsPackage.Calculations().DoCalculations(survey, partner, profile, survey.SurveyResults);
		}

		public void Dispose()
		{
			GlobalContext.ApplicationManager.CurrentCulture = previousCulture;
			GlobalContext.ApplicationManager = previousManager;
		}

		private string Report(string reportType, string template, Results parameters)
		{
			string didi = Path.Combine(GlobalContext.PackagesDirectory, "Didi");
			// Each report type writes into its own subfolder, where the images it makes, such as
			// RiskDefense.png, are checked for.
			string directory = Path.Combine(folder, reportType);
			Directory.CreateDirectory(directory);
			string path = new ReportPackage.Report().DoReportEx(survey, partner, profile, survey.SurveyResults, parameters,
				ReportResources.Load(Path.Combine(didi, "DiDi-ReportResources.xml")), reportType,
				Path.Combine(didi, template), Path.Combine(didi, "DiDi-reporttext-en.xml"), directory);
			return File.ReadAllText(path);
		}

		[Fact]
		public void SummaryAndCompleteReportsShowTheScores()
		{
			string summary = Report("SummaryReport", "DiDi-SummaryReport-en.html", null);
			Assert.Contains("<td>Acme Ltd</td>", summary);
			Assert.Contains("<img align='center' src='RiskDefense.png'/>", summary);
			// Areas 9 and 11 exceed their risks (75 to 64, 50 to 16), 8 and 10 match them; TSW 215.
			Assert.Contains("<p>Risk and defense: The defenses exceed the business risks in most areas.</p>", summary);
			Assert.Contains("The total score is in the middle range", summary);
			Assert.True(File.Exists(Path.Combine(folder, "SummaryReport", "RiskDefense.png")));
			// An unresolved chart, table or text marker leaves a FAILED message, as the marker
			// test shows, so none may appear.
			Assert.DoesNotContain("FAILED", summary);

			// Results objects with no file and no currency carry the report parameters as text
			// entries.
			Results region = new Results("", "", false);
			region.SetText("Region", "Default");
			string complete = Report("CompleteReport", "DiDi-Report-en.html", region);
			Assert.DoesNotContain("FAILED", complete);
			// Red before yellow before green; the yellow ones by weighted shortfall (125, 140).
			int red = complete.IndexOf("<b>Equipment rooms</b>");
			int yellow1 = complete.IndexOf("<b>Security updates</b>");
			int yellow2 = complete.IndexOf("<b>Backups</b>");
			int green = complete.IndexOf("<b>Monitoring</b>");
			// IndexOf gives -1 for a missing title, so 0 < red also requires the red subcategory
			// to be present.
			Assert.True(0 < red && red < yellow1 && yellow1 < yellow2 && yellow2 < green);
			Assert.Contains("Backup guide for small businesses", complete);
			Assert.Contains("Move servers and network equipment into a room that can be locked.", complete);
			// Area 8 scores AR.8 = 6 + 10 = 16 against the summed thresholds 30 and 10 of its
			// subcategories.
			Assert.Contains("<th>Information</th><th colspan=\"2\"><img src=\"images/YellowLight.gif\"", Regex.Replace(complete, ">\\s+<", "><"));

			Results peers = new Results("", "", false);
			peers.SetText("PeerGroup", "retail");
			peers.SetText("PeerSize", "small");
			string peer = Report("PeerComparisonReport", "DiDi-PeerComparisonReport-en.html", peers);
			// The peer group code retail and size code small appear in the heading as their
			// captions.
			Assert.Contains("Acme Ltd <-> Retail and wholesale - Fewer than 50 employees", peer);
			Assert.True(File.Exists(Path.Combine(folder, "PeerComparisonReport", "DefenseInDepthChange.png")));
		}

		[Fact]
		public void MarkersAreExpandedInTheTemplate()
		{
			string template = Path.Combine(folder, "markers.html");
			File.WriteAllLines(template, new string[] {
				"<p>##TEXT:COMPANYNAME## ##DBTEXT:29## ##TEXT:COMPANYNAME##</p>",
				"<p>##DBTEXT:29##, ##TEXT:REPORTTEXT166##</p>",
				"before ##CHART:RISKDEFENSE## after",
				"##CHART:NONE##",
				"##TABLE:NONE##",
				"<p>##TEXT:NONE##</p>",
				"plain line" });
			// Carriage returns are dropped before splitting so the comparison works with either
			// line ending.
			string[] lines = Report("SummaryReport", template, null).Replace("\r", "").Split('\n');

			// Every marker in a line is replaced in place and the text around it kept; DBTEXT 29
			// gives versus.
			Assert.Equal("<p>Acme Ltd versus Acme Ltd</p>", lines[0]);
			Assert.Equal("<p>versus, Company</p>", lines[1]);
			// A chart marker replaces its whole line with a centred paragraph, so before and after
			// are gone.
			Assert.Equal("<p align='center'><img align='center' src='RiskDefense.png'/></p>", lines[2]);
			Assert.Equal("<p> FAILED TO FIND CHART RESOURCE </p>", lines[3]);
			Assert.Equal("<p> FAILED TO FIND TABLE RESOURCE </p>", lines[4]);
			// An unknown text marker replaces the whole line too: the surrounding p tags are not
			// kept around the failure paragraph.
			Assert.Equal("<p> FAILED TO FIND TEXT RESOURCE </p>", lines[5]);
			Assert.Equal("plain line", lines[6]);
		}
	}

	/// <summary>
	/// The rules the complete report orders its subcategories and sections by.
	/// </summary>
	public class ReportRuleTests
	{
		[Fact]
		public void RankEntriesBandAndSortRedLast()
		{
			// With green threshold 15 and yellow threshold 5 from Entry, 16 is green while 15 is
			// only yellow and 5 only red, so each band starts strictly above its threshold.
			SecurityRankEntry green = Entry("G", 16, 20, 10);
			SecurityRankEntry yellowAtGreen = Entry("Y1", 15, 20, 10);
			SecurityRankEntry yellow = Entry("Y2", 10, 20, 1);
			SecurityRankEntry redAtYellow = Entry("R", 5, 20, 10);

			Assert.True(green.IsGreen() && !green.IsYellow() && !green.IsRed());
			Assert.True(yellowAtGreen.IsYellow() && !yellowAtGreen.IsGreen());
			Assert.True(redAtYellow.IsRed() && !redAtYellow.IsYellow());

			// Green, then yellow by (max - score) x maturity: 10 x 1 = 10 before 5 x 10 = 50.
			ArrayList list = new ArrayList(new object[] { redAtYellow, yellowAtGreen, green, yellow });
			// ArrayList.Sort uses the entries' own comparison on a shuffled input; red goes last.
			list.Sort();
			Assert.Equal(new object[] { green, yellow, yellowAtGreen, redAtYellow }, list.ToArray());
		}

		/// <summary>
		/// Only the score, maximum and maturity vary; both thresholds are the same for every entry.
		/// </summary>
		private static SecurityRankEntry Entry(string id, double score, double max, double maturity)
		{
			SecurityRankEntry entry = new SecurityRankEntry(id);
			entry.GreenThreshold = 15;
			entry.YellowThreshold = 5;
			entry.Score = score;
			entry.maxScore = max;
			entry.MaturityScore = maturity;
			return entry;
		}

		[Fact]
		public void SectionTreeOrdersSectionsSubcategoriesAndQuestions()
		{
			// The second constructor argument is the parent section id: 13 and 12 belong to area
			// 8, and sections are added out of order.
			SectionList root = new SectionList(0);
			root.Add(new SectionList(9, 0));
			root.Add(new SectionList(8, 0));
			root.Add(new SectionList(13, 8));
			root.Add(new SectionList(12, 8));
			// Answers go under section 12 grouped by subcategory id; SC121 gets two questions
			// added in descending order.
			root.Add(Answer("SC122", 12, 1203));
			root.Add(Answer("SC121", 12, 1202));
			root.Add(Answer("SC121", 12, 1201));
			// Order sorts sections, subcategories and questions ascending by id and nests each
			// under its parent, as the asserts below check.
			root.Order();

			SectionList area8 = (SectionList)root[0];
			Assert.Equal(new[] { 8, 9 }, new[] { area8.SectionID, ((SectionList)root[1]).SectionID });
			// After ordering, Next links each section to its following sibling.
			Assert.Same(root[1], area8.Next);
			SectionList category12 = (SectionList)area8[0];
			Assert.Equal(12, category12.SectionID);
			SubcategoryList backups = (SubcategoryList)category12[0];
			Assert.Equal("SC121", backups.subcategoryID);
			Assert.Equal("SC122", ((SubcategoryList)category12[1]).subcategoryID);
			Assert.Equal(1201, ((SubcategoryListEntry)backups[0]).questionID);
			Assert.Same(backups[1], ((SubcategoryListEntry)backups[0]).Next);
		}

		private static SubcategoryListEntry Answer(string subcategory, int section, int question)
		{
			SubcategoryListEntry entry = new SubcategoryListEntry();
			entry.subcategoryID = subcategory;
			entry.SectionID = section;
			entry.questionID = question;
			return entry;
		}
	}
}
