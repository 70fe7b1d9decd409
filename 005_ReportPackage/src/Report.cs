/*
 * Turns finished survey and business-risk results into HTML report files, choosing a summary,
 * comparison, peer-comparison or complete layout from the report type string. DoReportEx first
 * returns the path of a localized error page if any input is incomplete. Otherwise it fills the
 * shared resultsValuesTable with named scores, loads the localized text tables from the text XML
 * and builds the substitution strings. The complete report then flattens answers into answer
 * tables and rank entries, arranges them into section trees, buckets subcategories into red,
 * yellow and green lists, and writes one XML fragment per report part. MergeResultsDocument turns
 * each fragment into HTML through an XSLT and expands ##TABLE:, ##CHART:, ##TEXT: and ##DBTEXT:
 * markers in the template over two passes. The Prepare and Create steps must run in the order
 * DoReportEx calls them, because later steps read fields that earlier ones fill.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Net;
using System.Globalization;
using System.Xml;
using System.Xml.Xsl;
using System.Drawing;
using GALBETEC.Report;
using TALBETRA.Controls;
using TALBETRA.Utility;

namespace ReportPackage
{
	/// <summary>
	/// Builds all reports from one set of instance fields that the steps of a DoReportEx call fill
	/// and read in turn. Two calls running at once on one instance would overwrite each other's
	/// tables and lists.
	/// </summary>
	public class Report : IReport
	{
		/// <summary>
		/// Maps a subcategory ID to the resource IDs linked to it. It is filled only on the
		/// complete-report path, by PrepareResourceList, and read by the assessment analysis and
		/// prioritized action writers.
		/// </summary>
		private ReportResourceList			reportResourceList;
		private ReportResources				resources;
		
		/// <summary>
		/// Subcategory titles keyed by subcategory ID, used for scorecard rows, priority lists and
		/// action items.
		/// </summary>
		private ResourceTable				subcategoryText			= new ResourceTable();

		/// <summary>
		/// Each ResourceTable is loaded by PrepareResourceTables from the same-named child of
		/// /root, keyed by each entry's "key" attribute. Lookups pass either an integer ID or a
		/// string key.
		/// </summary>
		private ResourceTable				sectionText				= new ResourceTable();
		private ResourceTable				sectionText2			= new ResourceTable();
		private ResourceTable				bestText				= new ResourceTable();
		private ResourceTable				findingText				= new ResourceTable();
		private ResourceTable				recommendationsText		= new ResourceTable();
		private ResourceTable				questionText			= new ResourceTable();
		private ResourceTable				labelText				= new ResourceTable();
		private ResourceTable				reportText				= new ResourceTable();
		/// <summary>
		/// These three tables come from the chosen Region node rather than from /root, so resource
		/// names, texts and URLs can differ per region.
		/// </summary>
		private ResourceTable				resourcesText			= new ResourceTable();
		private ResourceTable				resourceName			= new ResourceTable();
		private ResourceTable				resourceURL				= new ResourceTable();

		/// <summary>
		/// Business risk profile answers arranged two levels deep: a section list per top-level
		/// section, then subcategory lists of answer entries.
		/// </summary>
		private SectionList					brpSectionTree			= new SectionList(0);
		/// <summary>
		/// Survey answers arranged three levels deep: area, then category, then subcategory lists
		/// of answer entries.
		/// </summary>
		private SectionList					surveySectionTree		= new SectionList(0);
		/// <summary>
		/// Both answer tables map an answer identifier to its ReportAnswerEntry. Only answers the
		/// results mark as enabled are stored.
		/// </summary>
		private Hashtable					surveyAnswersTable		= new Hashtable();
		private Hashtable					brpAnswersTable			= new Hashtable();
		/// <summary>
		/// Named numeric and text values (scores, labels, chart titles, dates) that the chart
		/// methods, the situation table and the substitution strings read. Score keys hold boxed
		/// doubles, and the readers cast them straight back to double.
		/// </summary>
		private Hashtable					resultsValuesTable		= new Hashtable();
		/// <summary>
		/// Holds one SecurityRankEntry per subcategory, per category (SR prefix) and per area (AR
		/// prefix). Answer entries are also added under their subcategory ID, so readers that walk
		/// it check the entry type.
		/// </summary>
		private SecurityArrayList			secArrayList			= new SecurityArrayList();

		/// <summary>
		/// Subcategory rank entries bucketed by traffic light and sorted by PrepareSectionScores.
		/// The initiative and action-list writers read the first five of each.
		/// </summary>
		private ArrayList					redArrayList			= new ArrayList();
		private ArrayList					yellowArrayList			= new ArrayList();
		private ArrayList					greenArrayList			= new ArrayList();
		private Hashtable					chartItems				= new Hashtable();

		/// <summary>
		/// Cloned because the current culture's number format may be read-only. Editing the copy
		/// leaves the thread's culture untouched.
		/// </summary>
		private CultureInfo					ReportCulture			= (CultureInfo)System.Globalization.CultureInfo.CurrentCulture.Clone();
		private string						CurrentCurrencySymbol	= "$";

		/// <summary>
		/// Returns the path of the generated HTML file, the path of a localized error page when
		/// results are incomplete or the text resources fail to load, or an empty string for an
		/// unknown report type. ComparisonReport and PeerComparisonReport read surveyParameters
		/// without a null check, so they need it supplied.
		/// </summary>
		public String DoReportEx(ITableLookup dt, Results partnerResults, Results customerResults, Results surveyResults, Results surveyParameters, ReportResources resources, 
			string reportType, string reportTemplateFilename, string reportTextFilename, string reportDirectory)
		{
			this.resources = resources;

			Results	brpResults		= customerResults;
			Results	diDiResults		= surveyResults;
			string	packagesDirectory	= GlobalContext.PackagesDirectory;
			string	resourcesDirectory	= GlobalContext.ResourcesDirectory;
			String	errorFilename		= "";

			// Completeness is tested in this order, and only the first failure names the error
			// page. Partner results count only when the application runs as a partner.
			if (!partnerResults.ResultsComplete && GlobalContext.ApplicationManager.IsPartner)
				errorFilename = "partner";
			else if (!customerResults.ResultsComplete)
				errorFilename = "company";
			else if (!surveyResults.ResultsComplete)
				errorFilename = "assessment";

			// Returns before any file in the report directory is written.
			if (errorFilename != "")
				return WriteErrorFile(errorFilename);

			// Use the presumed over-ride currency code to determine the symbol
			ReportCulture.NumberFormat.CurrencySymbol = "";
			ReportCulture.NumberFormat.CurrencyDecimalDigits = 0;
			ReportCulture.NumberFormat.PercentDecimalDigits = 0;
			ReportCulture.NumberFormat.NumberNegativePattern = 0;

			// The symbol comes from the survey results' currency code, not from the culture.
			string currencyCode = diDiResults.ResultsCurrency;
			CurrentCurrencySymbol = GlobalContext.ApplicationManager.CurrencyManager.Symbol(currencyCode);

			// The three final report paths carry .html. The fragment paths below have no
			// extension, because the fragment writers append .xml and the merge changes the
			// extension to .html or .xslt.
			string completeReportPath		= System.IO.Path.Combine(reportDirectory, "CompleteReport.html");
			string comparisonReportPath		= System.IO.Path.Combine(reportDirectory, "ComparisonReport.html");
			string summaryReportPath		= System.IO.Path.Combine(reportDirectory, "SummaryReport.html");
			
			string assesmentReportPath		= System.IO.Path.Combine(reportDirectory, "AssesmentReport");
			string questionAnswerReportPath	= System.IO.Path.Combine(reportDirectory, "QuestionAnswerReport");
			string scoreCardReportPath		= System.IO.Path.Combine(reportDirectory, "ScoreCardReport");
			string securityInitiativesPath	= System.IO.Path.Combine(reportDirectory, "SecurityInitiativesReport");
			string situationAnalysisPath	= System.IO.Path.Combine(reportDirectory, "SituationAnalysisReport");
			string prioritizedActionsPath	= System.IO.Path.Combine(reportDirectory, "PrioritizedActionList");
			string riskDefenseTextPath		= System.IO.Path.Combine(reportDirectory, "RiskDefenseText");
			string securityMaturityTextPath	= System.IO.Path.Combine(reportDirectory, "SecurityMaturityText");
			// Only the file name of this path is used: the merge looks up SubstitutionText.xslt in
			// the resources directory. Both text fragments share that one transform.
			string substitutionTextPath		= System.IO.Path.Combine(resourcesDirectory, "SubstitutionText");

			// The charts are written beside the report, because the merged HTML refers to them by
			// bare file name.
			string reportRiskDefensePath	= System.IO.Path.Combine(reportDirectory, "RiskDefense.png");
			string reportSecurityMaturityPath = System.IO.Path.Combine(reportDirectory, "SecurityMaturity.png");
			string reportDiDiChangePath		= System.IO.Path.Combine(reportDirectory, "DefenseInDepthChange.png");

			// Initialize easy to read names for base and document survey results
			resultsValuesTable.Clear();
			// Cleared first so that values from an earlier call on this instance do not leak into
			// this report.
			resultsValuesTable["BRP.SRW.3"] = brpResults.GetDouble("BRP.SRW.3");
			resultsValuesTable["BRP.SRW.4"] = brpResults.GetDouble("BRP.SRW.4");
			resultsValuesTable["BRP.SRW.5"] = brpResults.GetDouble("BRP.SRW.5");
			resultsValuesTable["BRP.SRW.6"] = brpResults.GetDouble("BRP.SRW.6");
			resultsValuesTable["BRP.SRW.7"] = brpResults.GetDouble("BRP.SRW.7");
			resultsValuesTable["BRP.BRPW"] = brpResults.GetDouble("BRP.BRPW.Score");
			resultsValuesTable["DiDi.ARW.8"] = diDiResults.GetDouble("ARW.8");
			resultsValuesTable["DiDi.ARW.9"] = diDiResults.GetDouble("ARW.9");
			resultsValuesTable["DiDi.ARW.10"] = diDiResults.GetDouble("ARW.10");
			resultsValuesTable["DiDi.ARW.11"] = diDiResults.GetDouble("ARW.11");
			resultsValuesTable["DiDi.TSW"] = diDiResults.GetDouble("TSW.Score");
			resultsValuesTable["DiDi.AM.8"] = diDiResults.GetDouble("AM.8");
			resultsValuesTable["DiDi.AM.9"] = diDiResults.GetDouble("AM.9");
			resultsValuesTable["DiDi.AM.10"] = diDiResults.GetDouble("AM.10");
			resultsValuesTable["DiDi.AM.11"] = diDiResults.GetDouble("AM.11");
			// The company name is the free-text answer to Q144 in the business risk profile. It is
			// used in the substitution strings and as the peer-comparison label.
			resultsValuesTable["CompanyName"] = brpResults.GetText("Q144");
			DateTime dateTime = DateTime.Now;

			// Falls back to the invariant culture when the application's culture name cannot be
			// turned into a specific culture. Only the date part uses it; the "t" time format uses
			// the thread's current culture.
			CultureInfo globalIso = CultureInfo.InvariantCulture;
			try {
				globalIso = System.Globalization.CultureInfo.CreateSpecificCulture(GlobalContext.ApplicationManager.CurrentCulture);
			} catch {}
			// Formats the day as two digits, the month as an abbreviated name and the year as two
			// digits, followed by the short time.
			string completionDateTime = dateTime.ToString("dd-MMM-yy", globalIso) + " " + dateTime.ToString("t");
			resultsValuesTable["CompletionDateTime"] = completionDateTime;

			// Values of the comparison assessment, keyed like resultsValuesTable. Both tables are
			// handed together to SecurityMaturity in the comparison report.
			Hashtable comparisionDidiResultsTable = new Hashtable();
			if (surveyParameters != null)
			{
				try
				{
					// The comparison assessment's date is the last write time of its results file.
					// If reading it throws, the key stays unset and ASSESSMENT2DATE later has no
					// value.
					FileInfo finfo = new FileInfo(surveyParameters.Filename);
					string comparitiveCompletionDateTime = finfo.LastWriteTime.ToString("dd-MMM-yy", globalIso) + " " + finfo.LastWriteTime.ToString("t");
					resultsValuesTable["ComparitiveCompletionDateTime"] = comparitiveCompletionDateTime;
				}
				catch {};
	
				// The DiDiComp keys let the comparison values sit in the same table as the base
				// values for the change chart.
				resultsValuesTable["DiDiComp.ARW.8"] = surveyParameters.GetDouble("ARW.8");
				resultsValuesTable["DiDiComp.ARW.9"] = surveyParameters.GetDouble("ARW.9");
				resultsValuesTable["DiDiComp.ARW.10"] = surveyParameters.GetDouble("ARW.10");
				resultsValuesTable["DiDiComp.ARW.11"] = surveyParameters.GetDouble("ARW.11");
				resultsValuesTable["DiDiComp.BRP.3"] = surveyParameters.GetDouble("BRP.SRW.3");
				resultsValuesTable["DiDiComp.BRP.4"] = surveyParameters.GetDouble("BRP.SRW.4");
				resultsValuesTable["DiDiComp.BRP.5"] = surveyParameters.GetDouble("BRP.SRW.5");
				resultsValuesTable["DiDiComp.BRP.6"] = surveyParameters.GetDouble("BRP.SRW.6");
				resultsValuesTable["DiDiComp.BRP.7"] = surveyParameters.GetDouble("BRP.SRW.7");

				// Uses the same key names as the base table (DiDi.ARW.8, BRP.SRW.3 and so on), so
				// the same key addresses either assessment.
				comparisionDidiResultsTable["DiDi.ARW.8"] = surveyParameters.GetDouble("ARW.8");
				comparisionDidiResultsTable["DiDi.ARW.9"] = surveyParameters.GetDouble("ARW.9");
				comparisionDidiResultsTable["DiDi.ARW.10"] = surveyParameters.GetDouble("ARW.10");
				comparisionDidiResultsTable["DiDi.ARW.11"] = surveyParameters.GetDouble("ARW.11");
				comparisionDidiResultsTable["BRP.SRW.3"] = surveyParameters.GetDouble("BRP.SRW.3");
				comparisionDidiResultsTable["BRP.SRW.4"] = surveyParameters.GetDouble("BRP.SRW.4");
				comparisionDidiResultsTable["BRP.SRW.5"] = surveyParameters.GetDouble("BRP.SRW.5");
				comparisionDidiResultsTable["BRP.SRW.6"] = surveyParameters.GetDouble("BRP.SRW.6");
				comparisionDidiResultsTable["BRP.SRW.7"] = surveyParameters.GetDouble("BRP.SRW.7");
				comparisionDidiResultsTable["DiDi.AM.8"] = surveyParameters.GetDouble("AM.8");
				comparisionDidiResultsTable["DiDi.AM.9"] = surveyParameters.GetDouble("AM.9");
				comparisionDidiResultsTable["DiDi.AM.10"] = surveyParameters.GetDouble("AM.10");
				comparisionDidiResultsTable["DiDi.AM.11"] = surveyParameters.GetDouble("AM.11");
			}

			// load the text resource xml file and read the various tables
			string region = "*";
			// With no survey parameters the region is "*". That matches only a Region keyed "*" in
			// the text file, or a Resources row whose RegionName is "*".
			if (surveyParameters != null)
				region = surveyParameters.GetText("Region", "Default");

			// Must come before any reportText lookup, since every later step reads the tables
			// loaded here.
			if (!PrepareResourceTables(reportTextFilename, region))
				return WriteErrorFile("resource");

			ReportCharts reportCharts = new ReportCharts();
			
			Hashtable chartFilenames			= new Hashtable();
			Hashtable substitutionStrings	= new Hashtable();
			// Reads the scores stored above and the reportText table, so it must follow both.
			CreateSubstitutionStrings(substitutionStrings);

			// generate the all charts
			resultsValuesTable["ReportText.204"]	= reportText.GetString("string", 204);
			resultsValuesTable["ReportText.205"]	= reportText.GetString("string", 205);
			resultsValuesTable["Section0"] = reportText.GetString("string", 207);
			resultsValuesTable["Section1"] = reportText.GetString("string", 208);
			resultsValuesTable["Section2"] = reportText.GetString("string", 209);
			resultsValuesTable["Section3"] = reportText.GetString("string", 210);
			resultsValuesTable["Chart1Name"] = reportText.GetString("string", 104);
			resultsValuesTable["BaselineLabel"]		= reportText.GetString("string", 123);
			resultsValuesTable["StandardizedLabel"]	= reportText.GetString("string", 124);
			resultsValuesTable["OptimizedLabel"]	= reportText.GetString("string", 125);
			// The summary report draws one chart and merges with an empty table map, so any
			// ##TABLE: marker in its template renders the not-found paragraph.
			if (reportType == "SummaryReport")
			{
				reportCharts.RiskDefenseDistribution(reportRiskDefensePath, resultsValuesTable);
				chartFilenames["RISKDEFENSE"] = reportRiskDefensePath;
				MergeResultsDocument(new Hashtable(), chartFilenames, substitutionStrings, reportTemplateFilename, summaryReportPath, resourcesDirectory);
				return summaryReportPath;
			}
			else if (reportType == "ComparisonReport")
			{
				// File names without extension serve as the labels of the two assessments in the
				// chart and in the title.
				string fileName = System.IO.Path.GetFileNameWithoutExtension(diDiResults.Filename);
				string compFileName = System.IO.Path.GetFileNameWithoutExtension(surveyParameters.Filename);
				resultsValuesTable["Chart3Name"] = reportText.GetString("string", 28);
				resultsValuesTable["Chart4Name"] = reportText.GetString("string", 120);
				resultsValuesTable["DidiName"] = fileName;
				resultsValuesTable["DidiCompName"] = compFileName;
				comparisionDidiResultsTable["DidiName"] = compFileName;

				reportCharts.DefenseInDepthChange(reportDiDiChangePath, resultsValuesTable);
				// Passes the base and comparison tables as an array so that one chart draws both
				// series.
				Hashtable[] comparitiveResultsTables = {resultsValuesTable, comparisionDidiResultsTable};
				reportCharts.SecurityMaturity(reportSecurityMaturityPath, comparitiveResultsTables);

				chartFilenames["RISKDEFENSE"] = reportDiDiChangePath;
				chartFilenames["SECURITYMATURITY"] = reportSecurityMaturityPath;
				substitutionStrings["COMPARISONTITLE"] = reportText.GetString("string", 200);

				// The comparison title joins both names with " vs. ". For example, "Q1" and "Q2"
				// give "Q1 vs. Q2".
				substitutionStrings["COMPARISONREPORTS"] = fileName + " vs. " + compFileName;
				substitutionStrings["ASSESSMENT1NAME"] = fileName;
				substitutionStrings["ASSESSMENT2NAME"] = compFileName;
				substitutionStrings["ASSESSMENT1DATE"] = (string)resultsValuesTable["CompletionDateTime"];
				substitutionStrings["ASSESSMENT2DATE"] = (string)resultsValuesTable["ComparitiveCompletionDateTime"];
				substitutionStrings["VERSUS"] = reportText.GetString("string", 29);
					
				MergeResultsDocument(new Hashtable(), chartFilenames, substitutionStrings, reportTemplateFilename, comparisonReportPath, resourcesDirectory);
				return comparisonReportPath;
			}
			else if (reportType == "PeerComparisonReport")
			{
				// The peer comparison labels the base series with the company name and the other
				// series with a fixed report string.
				resultsValuesTable["Chart3Name"] = reportText.GetString("string", 198);
				resultsValuesTable["DidiName"] = brpResults.GetText("Q144");
				resultsValuesTable["DidiCompName"] = reportText.GetString("string", 197);

				reportCharts.DefenseInDepthChange(reportDiDiChangePath, resultsValuesTable);
				chartFilenames["RISKDEFENSE"] = reportDiDiChangePath;
				substitutionStrings["COMPARISONTITLE"] = reportText.GetString("string", 199);

				// The peer group and size lists are XML data sets read with their schema from the
				// DiDi package folder.
				string peerGroupFilename = System.IO.Path.Combine(packagesDirectory, "Didi/DiDi-PeerGroup.xml");
				DataSet peerGroupDs = new DataSet();
				peerGroupDs.ReadXml(peerGroupFilename, XmlReadMode.ReadSchema);
				DataTable peerGroupDt = peerGroupDs.Tables[0];
				// Selects the row for the current culture and the chosen identifier. The values
				// are quote-escaped before going into the filter, and [0] needs at least one
				// matching row.
				string peerGroupIdStmt = string.Format("CultureString = '{0}' AND Identifier = '{1}'", EscapeFilterValue(GlobalContext.ApplicationManager.CurrentCulture), EscapeFilterValue(surveyParameters.GetText("PeerGroup")));
				DataRow peerGroupIdDr = peerGroupDt.Select(peerGroupIdStmt)[0];
				string peerGroupText = peerGroupIdDr["DisplayText"].ToString();

				string peerSizeFilename = System.IO.Path.Combine(packagesDirectory, "Didi/DiDi-PeerSize.xml");
				DataSet peerSizeDs = new DataSet();
				peerSizeDs.ReadXml(peerSizeFilename, XmlReadMode.ReadSchema);
				DataTable peerSizeDt = peerSizeDs.Tables[0];
				string peerSizeIdStmt = string.Format("CultureString = '{0}' AND Identifier = '{1}'", EscapeFilterValue(GlobalContext.ApplicationManager.CurrentCulture), EscapeFilterValue(surveyParameters.GetText("PeerSize")));
				DataRow peerSizeIdDr = peerSizeDt.Select(peerSizeIdStmt)[0];
				string peerSizeText = peerSizeIdDr["DisplayText"].ToString();

				// Title example: company "Acme", group text "Retail" and size text "Small" give
				// "Acme <-> Retail - Small".
				substitutionStrings["COMPARISONREPORTS"] = brpResults.GetText("Q144") +" <-> " + peerGroupText + " - " + peerSizeText;
					
				MergeResultsDocument(new Hashtable(), chartFilenames, substitutionStrings, reportTemplateFilename, comparisonReportPath, resourcesDirectory);
				return comparisonReportPath;
			}
			else if (reportType == "CompleteReport")
			{
				// Scan the answer tree and creates an equivelent data structure that contains the needed data for the reports
				PrepareAnswerTable(dt, brpResults, brpAnswersTable);
				PrepareAnswerTable(dt, diDiResults, surveyAnswersTable);

				// Only resource rows that match both the current culture and the region are kept.
				reportResourceList = PrepareResourceList(dt, GlobalContext.ApplicationManager.CurrentCulture, region);

				// Organize the Strategic Questions into a 3 level tree
				brpSectionTree.Clear();
				// The business risk profile tree has six top-level sections and no children.
				// Answers are slotted in by their section ID.
				brpSectionTree.Add(new SectionList(2,0));
				brpSectionTree.Add(new SectionList(3,0));
				brpSectionTree.Add(new SectionList(4,0));
				brpSectionTree.Add(new SectionList(5,0));
				brpSectionTree.Add(new SectionList(6,0));
				brpSectionTree.Add(new SectionList(7,0));
				PrepareAnswerSectionTree(brpSectionTree, brpAnswersTable);

				// Organize the Tactical Questions into a 3 level tree
				surveySectionTree.Clear();
				// Areas 8 to 11 have parent 0. The other sections name their area as parent and
				// become the categories under it.
				surveySectionTree.Add(new SectionList(8,0));
				surveySectionTree.Add(new SectionList(9,0));
				surveySectionTree.Add(new SectionList(10,0));
				surveySectionTree.Add(new SectionList(11,0));
				surveySectionTree.Add(new SectionList(12,8));
				surveySectionTree.Add(new SectionList(13,8));
				surveySectionTree.Add(new SectionList(14,8));
				surveySectionTree.Add(new SectionList(16,9));
				surveySectionTree.Add(new SectionList(17,9));
				surveySectionTree.Add(new SectionList(18,9));
				surveySectionTree.Add(new SectionList(19,10));
				surveySectionTree.Add(new SectionList(20,10));
				surveySectionTree.Add(new SectionList(21,10));
				surveySectionTree.Add(new SectionList(22,10));
				surveySectionTree.Add(new SectionList(23,11));
				surveySectionTree.Add(new SectionList(24,11));
				surveySectionTree.Add(new SectionList(25,11));
				PrepareAnswerSectionTree(surveySectionTree, surveyAnswersTable);
				// Scoring reads the rank entries that the survey pass of PrepareAnswerTable left
				// in secArrayList, and fills the red, yellow and green lists the writers below
				// use.
				PrepareSectionScores(surveySectionTree, diDiResults);

				// Create subordinate HTML fragments
				CreateAssesmentAnalysisTable(assesmentReportPath);
				CreateQuestionsAnswersTable(questionAnswerReportPath);
				CreateScoreCard(scoreCardReportPath);
				CreateSecurityInitiativesReport(securityInitiativesPath);
				CreateSituationAnalysisTable(situationAnalysisPath);
				CreatePrioritizedActionList(prioritizedActionsPath);
				CreateSecurityMaturityText(securityMaturityTextPath);
				CreateRiskDefenseText(riskDefenseTextPath);

				// Construct the simple vanilla report HTML file
				if (!Directory.Exists(Path.Combine(reportDirectory, "images")))
					Directory.CreateDirectory(Path.Combine(reportDirectory, "images"));

				File.Copy(Path.Combine(resourcesDirectory, "images\\GreenLight.gif"), Path.Combine(reportDirectory, "images\\GreenLight.gif"), true);
				File.Copy(Path.Combine(resourcesDirectory, "images\\YellowLight.gif"), Path.Combine(reportDirectory, "images\\YellowLight.gif"), true);
				File.Copy(Path.Combine(resourcesDirectory, "images\\RedLight.gif"), Path.Combine(reportDirectory, "images\\RedLight.gif"), true);

				// Build the list of HTML Fragments
				Hashtable tableFilenames = new Hashtable();
				// Keys are the ##TABLE: marker names. The first path gives the fragment's XML and
				// HTML names and the second the XSLT name.
				tableFilenames["ASSESMENTANALYSIS"] = new FilenamePair(assesmentReportPath, assesmentReportPath);
				tableFilenames["QUESTIONSANSWERS"] = new FilenamePair(questionAnswerReportPath, questionAnswerReportPath);
				tableFilenames["SCORECARD"] = new FilenamePair(scoreCardReportPath, scoreCardReportPath);
				tableFilenames["SECURITYINITIATIVES"] = new FilenamePair(securityInitiativesPath, securityInitiativesPath);
				tableFilenames["SITUATIONANALYSIS"] = new FilenamePair(situationAnalysisPath, situationAnalysisPath);
				tableFilenames["PRIORITIZEDACTIONLIST"] = new FilenamePair(prioritizedActionsPath, prioritizedActionsPath);
				// The two text fragments reuse the shared substitution transform instead of a
				// transform named after themselves.
				tableFilenames["SECURITYMATURITYTEXT"] = new FilenamePair(securityMaturityTextPath, substitutionTextPath);
				tableFilenames["RISKDEFENSETEXT"] = new FilenamePair(riskDefenseTextPath, substitutionTextPath);

				// Chart4Name is set before SecurityMaturity, which reads it from the table. The
				// complete report passes a single table.
				reportCharts.RiskDefenseDistribution(reportRiskDefensePath, resultsValuesTable);
				resultsValuesTable["Chart4Name"] = reportText.GetString("string", 120);
				Hashtable[] tacticalResultsTable = {resultsValuesTable};
				reportCharts.SecurityMaturity(reportSecurityMaturityPath, tacticalResultsTable);

				chartFilenames["RISKDEFENSE"] = reportRiskDefensePath;
				chartFilenames["SECURITYMATURITY"] = reportSecurityMaturityPath;
	
				// The complete report is the only one that passes fragment tables to the merge.
				MergeResultsDocument(tableFilenames, chartFilenames, substitutionStrings, reportTemplateFilename, completeReportPath, resourcesDirectory);

				return completeReportPath;
			}
			else
				return "";
		}

		/// <summary>
		/// Always returns null; all reports are built by DoReportEx.
		/// </summary>
		public String DoReport(Results partnerResults, Results customerResults, Results surveyResults, ReportResources resources, string reportTransformationFilename, string reportDirectory)
		{
			return null;
		}

		/// <summary>
		/// Doubles every single quote so that the value can sit inside a quoted DataTable.Select
		/// filter. For example, a'b becomes a''b. Null passes through unchanged.
		/// </summary>
		private static string EscapeFilterValue(string value)
		{
			if (value == null)
				return null;
			return value.Replace("'", "''");
		}

		/// <summary>
		/// Returns false when any expected node is missing or cannot be loaded, and DoReportEx then
		/// returns the resource error page. The file itself must load: doc.Load is outside the try.
		/// </summary>
		private bool PrepareResourceTables(string reportTextFilename, string regionName)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(reportTextFilename);
			XmlAccessor documentRoot = new XmlAccessor(doc.DocumentElement);
			XmlNode bestTextNode				= documentRoot.GetXmlNode("/root/BestText");
			XmlNode findingTextNode				= documentRoot.GetXmlNode("/root/FindingText");
			XmlNode recommendationTextNode		= documentRoot.GetXmlNode("/root/RecommendationText");
			XmlNode subcategoryTextNode			= documentRoot.GetXmlNode("/root/SubcategoryText");
			XmlNode sectionTextNode				= documentRoot.GetXmlNode("/root/SectionText");
			XmlNode sectionText2Node			= documentRoot.GetXmlNode("/root/SectionText2");
			XmlNode questionTextNode			= documentRoot.GetXmlNode("/root/QuestionText");
			XmlNode labelTextNode				= documentRoot.GetXmlNode("/root/LabelText");
			XmlNode reportTextNode				= documentRoot.GetXmlNode("/root/ReportText");
			
			// Picks the Region element whose key equals the region name. When none matches, the
			// first Region that has any key is used instead.
			XmlNode regionNode					= documentRoot.GetXmlNode("/root/Region[@key='" + regionName + "']");
			if (regionNode == null)
				// choose prime region node
				regionNode						= documentRoot.GetXmlNode("/root/Region[@key]");	

			// Read outside the try, so if the file has no Region with a key at all this throws
			// instead of returning false.
			XmlNode resourcesTextNode			= regionNode.SelectSingleNode("ResourceText");
			XmlNode resourceURLNode				= regionNode.SelectSingleNode("ResourceUrl");
			XmlNode resourceNameNode			= regionNode.SelectSingleNode("ResourceName");

			// precautionary empty datatables in case some like BestText are now empty 
			subcategoryText.Clear();
			sectionText.Clear();
			sectionText2.Clear();
			bestText.Clear();
			findingText.Clear();
			recommendationsText.Clear();
			labelText.Clear();
			reportText.Clear();
			questionText.Clear();
			resourcesText.Clear();
			resourceName.Clear();
			resourceURL.Clear();

			// Each section is loaded from its first child. A missing section gives a null node,
			// the access throws, and the method returns false.
			try 
			{
				sectionText.LoadFromXmlNode(sectionTextNode.FirstChild, "key");
				sectionText2.LoadFromXmlNode(sectionText2Node.FirstChild, "key");
				bestText.LoadFromXmlNode(bestTextNode.FirstChild, "key");
				findingText.LoadFromXmlNode(findingTextNode.FirstChild, "key");
				recommendationsText.LoadFromXmlNode(recommendationTextNode.FirstChild, "key");
				questionText.LoadFromXmlNode(questionTextNode.FirstChild, "key");
				labelText.LoadFromXmlNode(labelTextNode.FirstChild, "key");
				reportText.LoadFromXmlNode(reportTextNode.FirstChild, "key");
				subcategoryText.LoadFromXmlNode(subcategoryTextNode.FirstChild, "key");
				resourcesText.LoadFromXmlNode(resourcesTextNode.FirstChild, "key");
				resourceName.LoadFromXmlNode(resourceNameNode.FirstChild, "key");
				resourceURL.LoadFromXmlNode(resourceURLNode.FirstChild, "key");
			}
			catch 
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Walks the Resources sheet and adds a subcategory ID to resource ID pair for every row
		/// whose culture and region match. One subcategory can collect several resources.
		/// </summary>
		private ReportResourceList PrepareResourceList(ITableLookup dt, string culture, string region)
		{
			ReportResourceList resList		= new ReportResourceList();
			string key = string.Empty;
			
			// Rows are numbered from 1 up to and including the row count.
			for (int row = 1; row <= dt.HNumRows("Resources"); row++)
			{
				try
				{
					if (culture == dt.HLookupString("CultureString", "Resources", row) &&
						region == dt.HLookupString("RegionName", "Resources", row))
					{
						key = dt.HLookupString("SubcategoryID", "Resources", row);
						string value = dt.HLookupString("ID", "Resources", row);
						resList.Add(key, value);
					}
				}
				// unexpected sapreadsheet format, continue on the the next row
				catch {}
			}
			return resList;
		}
		
		/// <summary>
		/// Flattens one results set into answersTable and, as a side effect, rebuilds secArrayList
		/// with one rank entry per subcategory plus its answer entries. It always returns true.
		/// Rows whose lookups throw are skipped silently.
		/// </summary>
		private bool PrepareAnswerTable(ITableLookup dt, Results survey, Hashtable answersTable)
		{
			survey.BeginUpdate();

			// Clearing secArrayList here means only the last results set passed in keeps its rank
			// entries.
			answersTable.Clear();
			secArrayList.Clear();

			IDictionaryEnumerator diEnumerator = survey.GetEnumerator();
			while (diEnumerator.MoveNext())
			{
				// Keys containing a dot hold computed values such as SCR. or SCM. scores rather
				// than questions or answers, so they are skipped.
				string			key					= diEnumerator.Key.ToString();
				string			answerIdentifier	= string.Empty;
				
				// is question or answer
				if (key.IndexOf('.') >= 0)
					continue;

				// A Q key holds the chosen answer's identifier as its text, so that answer counts
				// as selected. An A key is itself the answer identifier, and its boolean value
				// says whether it was selected.
				bool questionSelected;
				
				// if question
				if (key.StartsWith("Q"))
				{
					answerIdentifier = survey.GetText(key);
					questionSelected = true;
				}
				// if answer
				else if (key.StartsWith("A") 
						)
				{
					answerIdentifier = key;
					questionSelected = survey.GetBoolean(key);
				}
				else
					continue;

				// We need access to the services of the answers report data section
				// Ensure we skip pass invalid resources which are probably negative 
				// filter infrastructure indexs
				if (dt.VLookupString(answerIdentifier, "AnswerReport", dt.LookupColumnIndex("QuestionIdentifier", "AnswerReport")) == string.Empty)
					continue;
				
				try 
				{
					// An answer reached twice reuses its existing entry, and the later pass
					// overwrites its fields.
					ReportAnswerEntry answerEntry = answersTable[answerIdentifier] as ReportAnswerEntry;

					if (answerEntry == null) 
					{
						answerEntry = new ReportAnswerEntry();
					}

					// This is the most common case
					if (survey.GetEnabled(answerIdentifier))
					{
						// These locals hold resource keys from the AnswerReport sheet. The
						// findingText and recommendationsText tables below turn them into display text.
						string	findingKey				= string.Empty;
						string	recommendationKey		= string.Empty;

						answerEntry.isVisible = true;
						// A selected answer takes its finding and recommendation keys from the
						// True columns, an unselected one from the False columns.
						if (questionSelected) 
						{
							findingKey = dt.VLookupString(answerIdentifier, "AnswerReport", dt.LookupColumnIndex("FindingTrue", "AnswerReport"));
							recommendationKey = dt.VLookupString(answerIdentifier, "AnswerReport", dt.LookupColumnIndex("RecommendationTrue", "AnswerReport"));
						}
						else 
						{
							findingKey = dt.VLookupString(answerIdentifier, "AnswerReport", dt.LookupColumnIndex("FindingFalse", "AnswerReport"));
							recommendationKey = dt.VLookupString(answerIdentifier, "AnswerReport", dt.LookupColumnIndex("RecommendationFalse", "AnswerReport"));
						}

						answerEntry.isSelected = questionSelected;
						answerEntry.answerIdentifier = answerIdentifier;
						answerEntry.questionIdentifier = dt.VLookupString(answerIdentifier, "AnswerReport", dt.LookupColumnIndex("QuestionIdentifier", "AnswerReport"));
						answerEntry.subcategoryID = dt.VLookupString(answerIdentifier, "AnswerReport", dt.LookupColumnIndex("SubcategoryID", "AnswerReport"));
						answerEntry.sectionID = dt.VLookupString(answerIdentifier, "AnswerReport", dt.LookupColumnIndex("SectionID", "AnswerReport"));
						// The question and label IDs are stored as doubles in the sheet and
						// truncated to int.
						answerEntry.questionID = (int) dt.VLookupDouble(answerIdentifier, "AnswerReport", dt.LookupColumnIndex("QuestionID", "AnswerReport"));
						answerEntry.labelID = (int)dt.VLookupDouble(answerIdentifier, "AnswerReport", dt.LookupColumnIndex("LabelID", "AnswerReport"));

						// The area is the parent of the answer's section in the Section sheet.
						string parentID = dt.VLookupString(answerEntry.sectionID, "Section", dt.LookupColumnIndex("ParentID", "Section"));
						if (parentID != null)
							answerEntry.areaID = parentID;

						// Turns the finding and recommendation keys into text. An empty result
						// keeps the answer out of the assessment analysis.
						answerEntry.findingText			= this.findingText.GetString("string", findingKey);
						answerEntry.recommendationsText	= this.recommendationsText.GetString("string", recommendationKey);
						
						// add the enteries to the answers table
						answersTable[answerIdentifier] = answerEntry;
						
						// The first enabled answer of a subcategory creates its rank entry. Its
						// thresholds and maximums come from the Subcategory sheet.
						SecurityRankEntry rankEntry = secArrayList.GetSecurityRankEntry(answerEntry.subcategoryID);
						if (rankEntry == null)
						{
							rankEntry =new SecurityRankEntry(answerEntry.subcategoryID);
							rankEntry.GreenThreshold =  dt.VLookupDouble(answerEntry.subcategoryID, "Subcategory", dt.LookupColumnIndex("ScoreGreen", "Subcategory"));
							rankEntry.YellowThreshold =  dt.VLookupDouble(answerEntry.subcategoryID, "Subcategory", dt.LookupColumnIndex("ScoreYellow", "Subcategory"));
							// The score comes from the results key SCR. plus the subcategory ID
							// and the maturity from SCM. plus the ID. For example, subcategory
							// SC12 reads SCR.SC12 and SCM.SC12.
							rankEntry.Score = survey.GetDouble("SCR."+answerEntry.subcategoryID);
							rankEntry.maxScore = dt.VLookupDouble(answerEntry.subcategoryID, "Subcategory", dt.LookupColumnIndex("StopTotal", "Subcategory"));
							rankEntry.MaturityScore = survey.GetDouble("SCM."+answerEntry.subcategoryID);
							rankEntry.maxMaturity = dt.VLookupDouble(answerEntry.subcategoryID, "Subcategory", dt.LookupColumnIndex("MaturityMax", "Subcategory"));
							secArrayList.Add(answerEntry.subcategoryID,rankEntry);
						}
						// Every enabled answer is also added under its subcategory ID. The action
						// list later reads the answers of a rank entry.
						secArrayList.Add(answerEntry.subcategoryID,answerEntry);

					} // End answer is enabled.
				}
				// unexpected sapreadsheet format, continue on the the next row
				catch {}
			} 
			survey.EndUpdate();
			return true;
		}

		/// <summary>
		/// Adds one subcategory entry per stored answer to the tree, which places it by section ID,
		/// and then orders the tree. It always returns true.
		/// </summary>
		private bool PrepareAnswerSectionTree(SectionList sectionRoot, Hashtable answersTable)
		{
			foreach ( DictionaryEntry dictEntry in answersTable)
			{
				ReportAnswerEntry answer		= dictEntry.Value as ReportAnswerEntry;
				
				SubcategoryListEntry subcategoryEntry	= new SubcategoryListEntry();

				subcategoryEntry.answerKey		= answer.answerIdentifier;
				subcategoryEntry.subcategoryID	= answer.subcategoryID;
				subcategoryEntry.questionID		= answer.questionID;
				// Section IDs must be numeric strings, or Convert.ToInt32 throws.
				subcategoryEntry.SectionID		= Convert.ToInt32(answer.sectionID);

				sectionRoot.Add(subcategoryEntry);
			}
			// Ordering happens after all entries are added, so the writers walk sections and
			// subcategories in sorted order.
			sectionRoot.Order();
			
			return true;
		}

		// Read the subcategory leaf section scores from the spreadsheet, then naively combine
		// the subcategory sections into the their final area and total scores
		// This function is responsible for the Traffic Light Score values for the tactical
		// sections of the report.  Recall the the Business Risk Profile has its own scoring values
		// Also recall that businesses with a Business Risk Profile select and the the Business Risk Analyst
		// does the rest of the BRP questionary.
		private bool PrepareSectionScores(SectionList surveySectionTree, Results survey)
		{
			// Visits areas, then categories, then subcategory lists, mirroring how the writers
			// walk the tree.
			for (int j = 0; j < surveySectionTree.Count; j++)
			{
				SectionList areaList			= surveySectionTree[j] as SectionList;
				// Area entries are keyed "AR" plus the section ID and category entries "SR" plus
				// the ID. For example, area 8 is AR8 and category 12 is SR12.
				SecurityRankEntry areaEntry = new SecurityRankEntry("AR"+areaList.SectionID.ToString());
				for (int m = 0; m < areaList.Count; m++)
				{
					SectionList catList			= areaList[m] as SectionList;
					SecurityRankEntry catEntry = new SecurityRankEntry("SR"+catList.SectionID.ToString());
					for (int k = 0; k < catList.Count; k++)
					{
						SubcategoryList subCatList	= catList[k] as SubcategoryList;
						SecurityRankEntry subCatEntry = secArrayList.GetSecurityRankEntry(subCatList.subcategoryID);
						// A subcategory with no enabled answers has no rank entry and is left out
						// of its category.
						if (subCatEntry != null)catEntry.AddEntryBaseline(subCatEntry);
					}
					areaEntry.AddEntryBaseline(catEntry);
					// The subcategories are added to the category first, and then Score is set
					// from the results key SR. plus the section ID. The same holds for areas with
					// AR. plus the ID.
					catEntry.Score = survey.GetDouble("SR."+catList.SectionID.ToString());
					secArrayList.Add(catEntry.subcatID,catEntry);
				}
				areaEntry.Score = survey.GetDouble("AR."+areaList.SectionID.ToString());
				secArrayList.Add(areaEntry.subcatID,areaEntry);
			}
			// Reset rank arrays
			greenArrayList.Clear();
			// The three lists are rebuilt from scratch on every call.
			yellowArrayList.Clear();
			redArrayList.Clear();
			// Only SecurityRankEntry values whose ID starts with SC are bucketed. Answer entries,
			// areas and categories are skipped.
			IDictionaryEnumerator enumerator = secArrayList.GetEnumerator();
			while (enumerator.MoveNext())
			{
				DictionaryEntry de = (DictionaryEntry)enumerator.Current;
				SecurityRankEntry sre = de.Value as SecurityRankEntry;

				// Only subcategory scorecard alerts please
				if (sre == null || !sre.subcatID.StartsWith("SC"))
					continue;

				// Each subcategory lands in the first list whose test it passes. One that passes
				// none is in no list.
				if (sre.IsRed())
					redArrayList.Add(sre);
				else if (sre.IsYellow())
					yellowArrayList.Add(sre);
				else if (sre.IsGreen())
					greenArrayList.Add(sre);
			}
			// Do the initial scoring for the report lists
			greenArrayList.Sort();
			// The sort order comes from SecurityRankEntry's own comparison. The writers take the
			// first five of each list.
			yellowArrayList.Sort();
			redArrayList.Sort();
		
			return true;
		}

		/// <summary>
		/// Writes the per-area assessment XML: area and category titles, each subcategory's text
		/// and best practice, the answers that have a finding or recommendation, and any linked
		/// resources. It always returns true.
		/// </summary>
		private bool CreateAssesmentAnalysisTable(string path)
		{
			// The writer appends .xml to the extensionless path. The merge later reads that file
			// and writes the .html beside it.
			XmlTextWriter writer		= new XmlTextWriter(path + ".xml", System.Text.Encoding.UTF8);

			writer.Formatting			= Formatting.Indented;
			writer.Indentation			= 1;
			writer.IndentChar			= '\t';
			writer.WriteStartDocument();

			// Names the stylesheet inside the XML. The merge itself loads AssesmentReport.xslt
			// from the resources directory by file name.
			string AssesmentReportTransform	= @"type='text/xsl' href='AssesmentReport.xslt'";
			writer.WriteProcessingInstruction("xml-stylesheet", AssesmentReportTransform);
							
			writer.WriteStartElement("AssesmentAnalysisTable");
			
			// Write out the assessment analysis
			for (int j = 0; j < surveySectionTree.Count; j++)
			{
				SectionList areaList			= surveySectionTree[j] as SectionList;
				writer.WriteStartElement("Section");
				// Titles go out both as an attribute and as a child element with the same text.
				writer.WriteAttributeString("Title", sectionText2.GetString("string", areaList.SectionID));
					writer.WriteElementString("Title", sectionText2.GetString("string", areaList.SectionID));

				// Only areas 8 to 11 get an introductory ReportText element. Any other area ID
				// writes none.
				switch(areaList.SectionID)
				{
					case 8:
						writer.WriteElementString("ReportText", reportText.GetString("string", 73));
						break;
					case 9:
						writer.WriteElementString("ReportText", reportText.GetString("string", 74));
						break;
					case 10:
						writer.WriteElementString("ReportText", reportText.GetString("string", 75));
						break;
					case 11:
						writer.WriteElementString("ReportText", reportText.GetString("string", 76));
						break;
				}

				for (int m = 0; m < areaList.Count; m++)
				{
					SectionList catList			= areaList[m] as SectionList;
					writer.WriteStartElement("Category");
					writer.WriteAttributeString("Title", sectionText2.GetString("string", catList.SectionID));
						writer.WriteElementString("Title", sectionText2.GetString("string", catList.SectionID));
	
					for (int k = 0; k < catList.Count; k++)
					{
						SubcategoryList subCatList		= catList[k] as SubcategoryList;
						// The bestPracticesText element is written only when the subcategory has
						// best-practice text.
						string	bestPart		= bestText.GetString("string", subCatList.subcategoryID);
						
						writer.WriteStartElement("SubCategory");
							writer.WriteAttributeString("subcategoryID", subCatList.subcategoryID);

							writer.WriteElementString("SubCategoryTitle", reportText.GetString("string", 183));
							writer.WriteElementString("BestPracticeTitle", reportText.GetString("string", 184));

							writer.WriteElementString("subcategoryText", subcategoryText.GetString("string", subCatList.subcategoryID));

							if (bestPart != string.Empty)
								writer.WriteElementString("bestPracticesText", bestPart);
							
							// Write out the answers in this subcategory
							for (int n = 0; n < subCatList.Count; n++)
							{
								SubcategoryListEntry sle = subCatList[n] as SubcategoryListEntry;
								// Tree entries were built from this same answer table, so the key
								// lookup finds the entry.
								ReportAnswerEntry answerEntry = surveyAnswersTable[sle.answerKey] as ReportAnswerEntry;

								// Either of the categories cause the answer to be included
								// in the report
								if (answerEntry.findingText != string.Empty ||
									answerEntry.recommendationsText != string.Empty) 
								{
									writer.WriteStartElement("Answer");
									writer.WriteAttributeString("Identifier", answerEntry.answerIdentifier);
										writer.WriteElementString("Identifier", answerEntry.answerIdentifier);

										writer.WriteElementString("FindingsTitle", reportText.GetString("string", 185));
										writer.WriteElementString("RecommendationsTitle", reportText.GetString("string", 35));

										writer.WriteElementString("SubcategoryText", subcategoryText.GetString("string", sle.subcategoryID));
										writer.WriteElementString("answerIdentifier", answerEntry.answerIdentifier);
										writer.WriteElementString("areaID", answerEntry.areaID);
										writer.WriteElementString("findingText", answerEntry.findingText);
										writer.WriteElementString("questionIdentifier", answerEntry.questionIdentifier);
										writer.WriteElementString("recommendationsText", answerEntry.recommendationsText);
									writer.WriteEndElement();
								}
							}
							// A subcategory without resources writes neither a header nor Resource
							// elements. The header is written only when at least one resource
							// exists.
							ArrayList resources = reportResourceList.GetResourceList(subCatList.subcategoryID);
							if (resources != null ) 
							{
								if (resources.Count > 0)
								{
									writer.WriteElementString("ResourceHeader", reportText.GetString("string", 191));
								}
								for (int i = 0; i < resources.Count; i++)
								{
									string resourceID = resources[i].ToString();
									writer.WriteStartElement("Resource");
										writer.WriteAttributeString("ID", resourceID);
										writer.WriteElementString("ResourceName", resourceName.GetString("string", resourceID));
										writer.WriteElementString("ResourceText", resourcesText.GetString("string", resourceID));
										// The link markup is written as element text, so the XML
										// writer escapes its angle brackets. The URL fills both
										// the link target and its visible text.
										string anchor = String.Format("<a target='_new' href='{0}'>{0}</a>", resourceURL.GetString("string", resourceID));
										writer.WriteElementString("ResourceURL", anchor);
									writer.WriteEndElement();
								}
							}
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();

			writer.WriteEndDocument();
			writer.Flush();
			writer.Close();
			return true;
		}

		/// <summary>
		/// Writes the question and answer listing: one section for the business risk profile, then
		/// one per survey area. Only selected answers are listed. It always returns true.
		/// </summary>
		private bool CreateQuestionsAnswersTable(string path)
		{
			XmlTextWriter writer		= new XmlTextWriter(path + ".xml", System.Text.Encoding.UTF8);
            
			writer.Formatting			= Formatting.Indented;
			writer.Indentation			= 1;
			writer.IndentChar			= '\t';
			writer.WriteStartDocument();

			writer.WriteStartElement("QuestionAnswerTable");

				writer.WriteElementString("QuestionTitle", reportText.GetString("string", 189));
				writer.WriteElementString("AnswerTitle", reportText.GetString("string", 190));
				writer.WriteStartElement("Section");
					writer.WriteAttributeString("Title", "BusinessRiskProfile");
					writer.WriteElementString("Title", reportText.GetString("string", 10));
					// The business risk profile tree is two levels deep, so its children are read
					// directly as subcategory lists.
					for (int i = 0; i < brpSectionTree.Count; i++)
					{
						SectionList catList = brpSectionTree[i] as SectionList;

						for (int j = 0; j < catList.Count; j++)
						{
							SubcategoryList subCatList = catList[j] as SubcategoryList;

							for (int n = 0; n < subCatList.Count; n++)
							{
								SubcategoryListEntry			sle				= subCatList[n] as SubcategoryListEntry;
								ReportAnswerEntry  answerEntry		= brpAnswersTable[sle.answerKey] as ReportAnswerEntry;
                
								// Unselected answers from A keys are stored but not listed. The
								// answer shown is the label text for the entry's label ID.
								if (answerEntry.isSelected)
								{
									writer.WriteStartElement("Question");
										writer.WriteAttributeString("Identifier", answerEntry.questionIdentifier);
										writer.WriteElementString("Identifier", answerEntry.questionIdentifier);
										writer.WriteElementString("questionText", questionText.GetString("string", answerEntry.questionIdentifier));
										writer.WriteElementString("answerText", labelText.GetString("string", answerEntry.labelID));
									writer.WriteEndElement();
								}
							}
						}
					}
				writer.WriteEndElement();


				// The survey tree is three levels deep: area, category, then subcategory lists.
				for (int i = 0; i < surveySectionTree.Count; i++)
				{
					SectionList areaList = surveySectionTree[i] as SectionList;
					writer.WriteStartElement("Section");
						writer.WriteAttributeString("Title", sectionText2.GetString("string", areaList.SectionID));
						writer.WriteElementString("Title", sectionText2.GetString("string", areaList.SectionID));
	
						for (int j = 0; j < areaList.Count; j++)
						{
							SectionList catList = areaList[j] as SectionList;
							for (int m = 0; m < catList.Count; m++)
							{
								SubcategoryList subCatList = catList[m] as SubcategoryList;
								for (int n = 0; n < subCatList.Count; n++)
								{
									SubcategoryListEntry sle = subCatList[n] as SubcategoryListEntry;
									ReportAnswerEntry  answerEntry = surveyAnswersTable[sle.answerKey] as ReportAnswerEntry;
									if (answerEntry.isSelected)
									{
										writer.WriteStartElement("Question");
											writer.WriteAttributeString("Identifier", answerEntry.questionIdentifier);
											writer.WriteElementString("Identifier", answerEntry.questionIdentifier);
											writer.WriteElementString("questionText", questionText.GetString("string", answerEntry.questionIdentifier));
											writer.WriteElementString("answerText", labelText.GetString("string", answerEntry.labelID));
										writer.WriteEndElement();
									}
								}
							}
						}
					writer.WriteEndElement();
				}
			writer.WriteEndElement();
			
			writer.WriteEndDocument();
			writer.Flush();
			writer.Close();
			return true;
		}

		/// <summary>
		/// Writes the scorecard XML with a traffic light for every area, category and subcategory.
		/// It always returns true.
		/// </summary>
		private bool CreateScoreCard(string path)
		{
			XmlTextWriter writer		= new XmlTextWriter(path + ".xml", System.Text.Encoding.UTF8);
            
			writer.Formatting			= Formatting.Indented;
			writer.Indentation			= 1;
			writer.IndentChar			= '\t';
			writer.WriteStartDocument();

			writer.WriteStartElement("ScoreCard");

			writer.WriteElementString("Legend", reportText.GetString("string", 132));
			writer.WriteElementString("MeetsBestPractice", reportText.GetString("string", 133));
			writer.WriteElementString("NeedsImprovement", reportText.GetString("string", 134));
			writer.WriteElementString("SeverlyLacking", reportText.GetString("string", 135));

			for (int i = 0; i < surveySectionTree.Count; i++)
			{
				SectionList areaList = surveySectionTree[i] as SectionList;
				writer.WriteStartElement("Section");
					writer.WriteAttributeString("Title", sectionText2.GetString("string", areaList.SectionID));
					writer.WriteElementString("Title", sectionText2.GetString("string", areaList.SectionID));
				
					// Looks up the area's entry by its AR key, the same key PrepareSectionScores
					// stored it under.
					SecurityRankEntry rankEntry = secArrayList.GetSecurityRankEntry("AR"+areaList.SectionID);
					if (rankEntry != null )
					{
						// Any entry that is neither green nor yellow is written as Red. An element
						// with no rank entry gets no light at all.
						if (rankEntry.IsGreen()) writer.WriteElementString("trafficLightImage", "Green");
						else if (rankEntry.IsYellow()) writer.WriteElementString("trafficLightImage", "Yellow"); 
						else writer.WriteElementString("trafficLightImage", "Red");
					}

					for (int j = 0; j < areaList.Count; j++)
					{

						SectionList catList = areaList[j] as SectionList;
						writer.WriteStartElement("Category");
							writer.WriteAttributeString("Title", sectionText2.GetString("string", catList.SectionID));
							writer.WriteElementString("Title", sectionText2.GetString("string", catList.SectionID));
							rankEntry = secArrayList.GetSecurityRankEntry("SR"+catList.SectionID);
							if (rankEntry != null )
							{
								if (rankEntry.IsGreen()) writer.WriteElementString("trafficLightImage", "Green");
								else if (rankEntry.IsYellow()) writer.WriteElementString("trafficLightImage", "Yellow"); 
								else writer.WriteElementString("trafficLightImage", "Red");
							}
						
							for (int k = 0; k < catList.Count; k++)
							{
								SubcategoryList subCatList = catList[k] as SubcategoryList;
								writer.WriteStartElement("SubCategory");
									writer.WriteAttributeString("subcategoryID", subCatList.subcategoryID);
									writer.WriteElementString("subcategoryText", subcategoryText.GetString("string", subCatList.subcategoryID));
									// A subcategory with no enabled answers has no rank entry, so
									// its row is written without a light.
									rankEntry = secArrayList.GetSecurityRankEntry(subCatList.subcategoryID);
									if (rankEntry != null )
									{
										if (rankEntry.IsGreen()) writer.WriteElementString("trafficLightImage", "Green");
										else if (rankEntry.IsYellow()) writer.WriteElementString("trafficLightImage", "Yellow"); 
										else writer.WriteElementString("trafficLightImage", "Red");
									}
								writer.WriteEndElement();
							}
						writer.WriteEndElement();
					}
				writer.WriteEndElement();
			}
	
			writer.WriteEndElement();
			
			writer.WriteEndDocument();
			writer.Flush();
			writer.Close();
			return true;
		}

		/// <summary>
		/// Writes exactly five rows pairing the i-th red, yellow and green subcategory as high,
		/// medium and low priority. It always returns true.
		/// </summary>
		private bool CreateSecurityInitiativesReport(string path)
		{
			XmlTextWriter writer		= new XmlTextWriter(path + ".xml", System.Text.Encoding.UTF8);
            
			writer.Formatting			= Formatting.Indented;
			writer.Indentation			= 1;
			writer.IndentChar			= '\t';
			writer.WriteStartDocument();

			writer.WriteStartElement("SecurityInitiatives");

			writer.WriteElementString("HighPriorityTitle", reportText.GetString("string", 180));
			writer.WriteElementString("MediumPriorityTitle", reportText.GetString("string", 181));
			writer.WriteElementString("LowPriorityTitle", reportText.GetString("string", 182));

			// Rows whose index is past a list's length omit that column. For example, with 2 red,
			// 7 yellow and 0 green entries, rows 0 and 1 carry high and medium, and rows 2 to 4
			// only medium.
			for (int i = 0; i < 5; i++)
			{
				writer.WriteStartElement("Row");
				if (i < redArrayList.Count)
				{
					SecurityRankEntry entryRank = redArrayList[i] as SecurityRankEntry;
					writer.WriteElementString("HighPriority", subcategoryText.GetString("string", entryRank.subcatID));

				}
				if (i < yellowArrayList.Count)
				{
					SecurityRankEntry entryRank = yellowArrayList[i] as SecurityRankEntry;
					writer.WriteElementString("MediumPriority", subcategoryText.GetString("string", entryRank.subcatID));
				}
				if (i < greenArrayList.Count)
				{
					SecurityRankEntry entryRank = greenArrayList[i] as SecurityRankEntry;
					writer.WriteElementString("LowPriority", subcategoryText.GetString("string", entryRank.subcatID));
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			
			writer.WriteEndDocument();
			writer.Flush();
			writer.Close();
			return true;
		}

		/// <summary>
		/// Writes one row per survey area (8 to 11) with two lights. The risk light compares the
		/// area's ARW value with its BRP SRW value, and the maturity light uses the AM value. It
		/// always returns true.
		/// </summary>
		private bool CreateSituationAnalysisTable(string path)
		{
			XmlTextWriter writer		= new XmlTextWriter(path + ".xml", System.Text.Encoding.UTF8);
			
			writer.Formatting			= Formatting.Indented;
			writer.Indentation			= 1;
			writer.IndentChar			= '\t';
			writer.WriteStartDocument();

			writer.WriteStartElement("SituationAnalysis");

			writer.WriteElementString("AoA", reportText.GetString("string", 7));
			writer.WriteElementString("RDD", reportText.GetString("string", 104));
			writer.WriteElementString("SM", reportText.GetString("string", 120));

			string groupColor;
			string categoryString;
			double varianceResult;
			double maturityResult;

			writer.WriteStartElement("Row");
				categoryString = sectionText2.GetString("string", "8");
				writer.WriteElementString("AoA",categoryString);
				// Area 8 pairs with SRW.3, 9 with SRW.4, 10 with SRW.5 and 11 with SRW.6. A gap of
				// less than 9 either way is Green, less than 20 is Yellow, otherwise Red. For
				// example, 40 against 25 gives 15, which is Yellow.
				varianceResult = (double) resultsValuesTable["DiDi.ARW.8"] - (double) resultsValuesTable["BRP.SRW.3"];
				if (Math.Abs(varianceResult) < 9) groupColor="Green";
				else if (Math.Abs(varianceResult)<20) groupColor="Yellow";
				else groupColor="Red";
				writer.WriteElementString("RiskDefenseDistribution",groupColor);
				// Maturity below 33 is Red, below 66 is Yellow, otherwise Green. For example, 50
				// gives Yellow.
				maturityResult = (double) resultsValuesTable["DiDi.AM.8"];
				if (maturityResult < 33) groupColor="Red";
				else if (maturityResult < 66) groupColor="Yellow";
				else groupColor="Green";
				writer.WriteElementString("SecurityMaturity",groupColor);
			writer.WriteEndElement();

			writer.WriteStartElement("Row");
				categoryString = sectionText2.GetString("string", "9");
				writer.WriteElementString("AoA",categoryString);
				// Same bands as the first row, applied to area 9 against SRW.4.
				varianceResult = (double) resultsValuesTable["DiDi.ARW.9"] - (double) resultsValuesTable["BRP.SRW.4"];
				if (Math.Abs(varianceResult) < 9) groupColor="Green";
				else if (Math.Abs(varianceResult) < 20) groupColor="Yellow";
				else groupColor="Red";
				writer.WriteElementString("RiskDefenseDistribution",groupColor);
				maturityResult = (double) resultsValuesTable["DiDi.AM.9"];
				if (maturityResult < 33) groupColor="Red";
				else if (maturityResult < 66) groupColor="Yellow";
				else groupColor="Green";
				writer.WriteElementString("SecurityMaturity",groupColor);
			writer.WriteEndElement();

			writer.WriteStartElement("Row");
				categoryString = sectionText2.GetString("string", "10");
				writer.WriteElementString("AoA",categoryString);
				// Same bands, applied to area 10 against SRW.5.
				varianceResult = (double) resultsValuesTable["DiDi.ARW.10"] - (double) resultsValuesTable["BRP.SRW.5"];
				if (Math.Abs(varianceResult) < 9) groupColor="Green";
				else if (Math.Abs(varianceResult) < 20) groupColor="Yellow";
				else groupColor="Red";
				writer.WriteElementString("RiskDefenseDistribution",groupColor);
				maturityResult = (double) resultsValuesTable["DiDi.AM.10"];
				if (maturityResult < 33) groupColor="Red";
				else if (maturityResult < 66) groupColor="Yellow";
				else groupColor="Green";
				writer.WriteElementString("SecurityMaturity",groupColor);
			writer.WriteEndElement();

			writer.WriteStartElement("Row");
				categoryString = sectionText2.GetString("string", "11");
				writer.WriteElementString("AoA",categoryString);
				// Same bands, applied to area 11 against SRW.6.
				varianceResult = (double) resultsValuesTable["DiDi.ARW.11"] - (double) resultsValuesTable["BRP.SRW.6"];
				if (Math.Abs(varianceResult) < 9) groupColor="Green";
				else if (Math.Abs(varianceResult) < 20) groupColor="Yellow";
				else groupColor="Red";
				writer.WriteElementString("RiskDefenseDistribution",groupColor);
				maturityResult = (double) resultsValuesTable["DiDi.AM.11"];
				if (maturityResult < 33) groupColor="Red";
				else if (maturityResult < 66) groupColor="Yellow";
				else groupColor="Green";
				writer.WriteElementString("SecurityMaturity",groupColor);
			writer.WriteEndElement();
			
			writer.WriteEndElement();
			
			writer.WriteEndDocument();
			writer.Flush();
			writer.Close();
			return true;
		}

		/// <summary>
		/// Writes the prioritized action XML: up to five action items per priority level, drawn
		/// from the sorted red, yellow and green lists. It always returns true.
		/// </summary>
		private bool CreatePrioritizedActionList(string path)
		{
			XmlTextWriter writer		= new XmlTextWriter(path + ".xml", System.Text.Encoding.UTF8);
                
			writer.Formatting			= Formatting.Indented;
			writer.Indentation			= 1;
			writer.IndentChar			= '\t';
			writer.WriteStartDocument();

			string PrioritizedActionListTransform	= @"type='text/xsl' href='PrioritizedActionList.xslt'";
			writer.WriteProcessingInstruction("xml-stylesheet", PrioritizedActionListTransform);
							
			writer.WriteStartElement("PrioritizedActionList");
			writer.WriteElementString("RecommendedActionListTitle", reportText.GetString("string", 186));
			writer.WriteElementString("AnalysisTopicTitle", reportText.GetString("string", 187));
			writer.WriteElementString("RecommendationTitle", reportText.GetString("string", 188));
			
			writer.WriteStartElement("PriorityLevel");
			writer.WriteElementString("LevelTitle", reportText.GetString("string", 180));
			// The index counts list entries, not written items, so an entry skipped for having no
			// answers still uses one of the five slots.
			for (int i = 0; i < redArrayList.Count && i < 5; i++)
			{
				SecurityRankEntry entryRank = redArrayList[i] as SecurityRankEntry;

				// Only the first answer the entry's answers enumerator yields supplies the area,
				// category and recommendation.
				IDictionaryEnumerator idicEnum = entryRank.answers.GetEnumerator();
				if (!idicEnum.MoveNext())
					continue;

				DictionaryEntry de = (DictionaryEntry)idicEnum.Current;
				ReportAnswerEntry answerEntry = de.Value as ReportAnswerEntry;

				writer.WriteStartElement("ActionItem");
					// Area and category titles come from the answer's area ID and section ID,
					// looked up in the same table as the section titles.
					writer.WriteElementString("Area", sectionText2.GetString("string", answerEntry.areaID));
				writer.WriteElementString("Category", sectionText2.GetString("string", answerEntry.sectionID));
				writer.WriteElementString("Subcategory", subcategoryText.GetString("string", entryRank.subcatID)); 
					writer.WriteElementString("Recommendation", answerEntry.recommendationsText);

					// Uses the header string 192 here, while the assessment analysis uses 191.
					ArrayList resources = reportResourceList.GetResourceList(entryRank.subcatID);
					if (resources != null ) 
					{
						if (resources.Count > 0)
						{
							string resourceHeader = reportText.GetString("string", 192);
							writer.WriteElementString("ResourceHeader", resourceHeader);
						}
						for (int j = 0; j < resources.Count; j++)
						{
							string resourceID = resources[j].ToString();
							writer.WriteStartElement("Resource");
								writer.WriteAttributeString("ID", resourceID);
								writer.WriteElementString("ResourceName", resourceName.GetString("string", resourceID));
								writer.WriteElementString("ResourceText", resourcesText.GetString("string", resourceID));
								string anchor = String.Format("<a target='_new' href='{0}'>{0}</a>", resourceURL.GetString("string", resourceID));
								writer.WriteElementString("ResourceURL", anchor);
							writer.WriteEndElement();
						}
					}				
	

				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			
			writer.WriteStartElement("PriorityLevel");
			writer.WriteElementString("LevelTitle", reportText.GetString("string", 181));
			// Same construction as the high-priority level, over the yellow list.
			for (int i = 0; i < yellowArrayList.Count && i < 5; i++)
			{
				SecurityRankEntry entryRank = yellowArrayList[i] as SecurityRankEntry;
				IDictionaryEnumerator idicEnum = entryRank.answers.GetEnumerator();
				if (!idicEnum.MoveNext())
					continue;

				DictionaryEntry de = (DictionaryEntry)idicEnum.Current;
				ReportAnswerEntry answerEntry = de.Value as ReportAnswerEntry;

				writer.WriteStartElement("ActionItem");
					writer.WriteElementString("Area", sectionText2.GetString("string", answerEntry.areaID));
					writer.WriteElementString("Category", sectionText2.GetString("string", answerEntry.sectionID));
				writer.WriteElementString("Subcategory", subcategoryText.GetString("string", entryRank.subcatID)); 
				writer.WriteElementString("Recommendation", answerEntry.recommendationsText);
				
				ArrayList resources = reportResourceList.GetResourceList(entryRank.subcatID);
				if (resources != null ) 
				{
					if (resources.Count > 0)
					{
						writer.WriteElementString("ResourceHeader", reportText.GetString("string", 192));
					}
					for (int j = 0; j < resources.Count; j++)
					{
						string resourceID = resources[j].ToString();
						writer.WriteStartElement("Resource");
							writer.WriteAttributeString("ID", resourceID);
							writer.WriteElementString("ResourceName", resourceName.GetString("string", resourceID));
							writer.WriteElementString("ResourceText", resourcesText.GetString("string", resourceID));
							string anchor = String.Format("<a target='_new' href='{0}'>{0}</a>", resourceURL.GetString("string", resourceID));
							writer.WriteElementString("ResourceURL", anchor);
						writer.WriteEndElement();
					}
				}				
	

				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			
			writer.WriteStartElement("PriorityLevel");
			writer.WriteElementString("LevelTitle", reportText.GetString("string", 182));
			// Same construction over the green list, shown as low priority.
			for (int i = 0; i < greenArrayList.Count && i < 5; i++)
			{
				SecurityRankEntry entryRank = greenArrayList[i] as SecurityRankEntry;
				IDictionaryEnumerator idicEnum = entryRank.answers.GetEnumerator();
				if (!idicEnum.MoveNext())
					continue;

				DictionaryEntry de = (DictionaryEntry)idicEnum.Current;
				ReportAnswerEntry answerEntry = de.Value as ReportAnswerEntry;
				writer.WriteStartElement("ActionItem");
					writer.WriteElementString("Area", sectionText2.GetString("string", answerEntry.areaID));
					writer.WriteElementString("Category", sectionText2.GetString("string", answerEntry.sectionID));
				writer.WriteElementString("Subcategory", subcategoryText.GetString("string", entryRank.subcatID)); 
				writer.WriteElementString("Recommendation", answerEntry.recommendationsText);

				ArrayList resources = reportResourceList.GetResourceList(entryRank.subcatID);
				if (resources != null ) 
				{
					if (resources.Count > 0)
					{
						writer.WriteElementString("ResourceHeader", reportText.GetString("string", 192));
					}
					for (int j = 0; j < resources.Count; j++)
					{
						string resourceID = resources[j].ToString();
						writer.WriteStartElement("Resource");
							writer.WriteAttributeString("ID", resourceID);
							writer.WriteElementString("ResourceName", resourceName.GetString("string", resourceID));
							writer.WriteElementString("ResourceText", resourcesText.GetString("string", resourceID));
							string anchor = String.Format("<a target='_new' href='{0}'>{0}</a>", resourceURL.GetString("string", resourceID));
							writer.WriteElementString("ResourceURL", anchor);
						writer.WriteEndElement();
					}
				}				
	

				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			
			writer.WriteEndElement();
			
			writer.WriteEndDocument();
			writer.Flush();
			writer.Close();
			return true;
		}

		/// <summary>
		/// Writes a single ReportText element with a fixed report string. The merge transforms it
		/// with the shared substitution stylesheet.
		/// </summary>
		private bool CreateRiskDefenseText(string path)
		{
			XmlTextWriter writer		= new XmlTextWriter(path + ".xml", System.Text.Encoding.UTF8);
			
			writer.Formatting			= Formatting.Indented;
			writer.Indentation			= 1;
			writer.IndentChar			= '\t';
			writer.WriteStartDocument();

			writer.WriteStartElement("SubstitutionText");

			string reportTextStr = reportText.GetString("string", 105);
			writer.WriteElementString("ReportText", reportTextStr);
			
			writer.WriteEndElement();
			
			writer.WriteEndDocument();
			writer.Flush();
			writer.Close();
			return true;
		}

		/// <summary>
		/// Writes a fixed pair of report strings. Unlike SECURITYMATURITYSUMMARY, this text does
		/// not depend on the score.
		/// </summary>
		private bool CreateSecurityMaturityText(string path)
		{
			XmlTextWriter writer		= new XmlTextWriter(path + ".xml", System.Text.Encoding.UTF8);
			
			writer.Formatting			= Formatting.Indented;
			writer.Indentation			= 1;
			writer.IndentChar			= '\t';
			writer.WriteStartDocument();

			writer.WriteStartElement("SubstitutionText");

			string bestQuartile  = reportText.GetString("string", 115) + " " + reportText.GetString("string", 118);			
			writer.WriteElementString("ReportText", bestQuartile);
			
			writer.WriteEndElement();
			
			writer.WriteEndDocument();
			writer.Flush();
			writer.Close();
			return true;
		}

		/// <summary>
		/// Fills the strings that ##TEXT: markers are replaced with. It needs reportText loaded and
		/// resultsValuesTable filled with the DiDi and BRP scores first. It always returns true.
		/// </summary>
		private bool CreateSubstitutionStrings(Hashtable substitutionStringTable)
		{
			substitutionStringTable["REPORTTEXT98"] = reportText.GetString("string", 98);

			substitutionStringTable["REPORTTEXT166"] = reportText.GetString("string", 166);
			substitutionStringTable["REPORTTEXT167"] = reportText.GetString("string", 167);
			substitutionStringTable["REPORTTEXT168"] = reportText.GetString("string", 168);
			substitutionStringTable["REPORTTEXT169"] = reportText.GetString("string", 169);

			string securityMaturitySummary = reportText.GetString("string", 115) + " ";
			// The total DiDi.TSW score picks the tail of the summary. Up to 133 uses string 116,
			// up to 266 uses 117, and above that 118. For example, 200 gives 117.
			double sm = (double)resultsValuesTable["DiDi.TSW"];
			if (sm <= 133)
                securityMaturitySummary += reportText.GetString("string", 116);
			else if (sm <= 266)
				securityMaturitySummary += reportText.GetString("string", 117);
			else
				securityMaturitySummary += reportText.GetString("string", 118);

			substitutionStringTable["SECURITYMATURITYSUMMARY"] = securityMaturitySummary;

			// These values are stored uncast. MergeResultsDocument casts them to string when it
			// substitutes them.
			substitutionStringTable["COMPANYNAME"] = resultsValuesTable["CompanyName"];
			substitutionStringTable["COMPLETIONDATETIME"] = resultsValuesTable["CompletionDateTime"];

			// enumerate through the aoa tally counting the frequency of score types
			ScoreDeltas result = new ScoreDeltas();
		
			// Each call adds one to exactly one tally, so after the four area comparisons the
			// tallies sum to four.
			compBRP((double)resultsValuesTable["DiDi.ARW.8"], (double) resultsValuesTable["BRP.SRW.3"], result);
			compBRP((double)resultsValuesTable["DiDi.ARW.9"], (double) resultsValuesTable["BRP.SRW.4"], result);
			compBRP((double)resultsValuesTable["DiDi.ARW.10"], (double) resultsValuesTable["BRP.SRW.5"], result);
			// The chain that follows picks the sentence. Two or more Bad gives 196. One Bad, or
			// three or more Fair, gives 195. At most one Exceed with at least one Good gives 194.
			// Two or more Exceed gives 193. For example, Exceed 1 and Good 3 gives 194, and Exceed
			// 2 and Good 2 gives 193.
			compBRP((double)resultsValuesTable["DiDi.ARW.11"], (double) resultsValuesTable["BRP.SRW.6"], result);
			
			// Use the frequncies to find a representation sentence
			if (result.Bad >= 2)
				substitutionStringTable["RDDTEXT"] = reportText.GetString("string", 196);
			else if (result.Bad >= 1 || result.Fair >=3)
				substitutionStringTable["RDDTEXT"] = reportText.GetString("string", 195);
			else if (result.Exceed <= 1 && result.Good >= 1)
				substitutionStringTable["RDDTEXT"] = reportText.GetString("string", 194);
			else if (result.Exceed >= 2)
				substitutionStringTable["RDDTEXT"] = reportText.GetString("string", 193);
			else
				substitutionStringTable["RDDTEXT"] = reportText.GetString("string", 202);

			// The chosen sentence is prefixed with report string 203 and a space.
			substitutionStringTable["RDDTEXT"] = reportText.GetString("string", 203)+ " " + (string)substitutionStringTable["RDDTEXT"]; 

			return true;
		}

		/// <summary>
		/// Classes one area by how far the DiDi value sits above or below the business risk value.
		/// The bands are not symmetric: Exceed needs the DiDi value more than 10 above.
		/// </summary>
		private void compBRP(double didi, double brp, ScoreDeltas results)
		{
			// With brp 35: didi 50 gives 40 > 35, which is Exceed. Didi 30 gives 39 > 35, which is
			// Good. Didi 20 gives 40 > 35, which is Fair. Didi 10 gives 30, which is not above 35,
			// so it is Bad.
			if (didi - 10 > brp)
				results.Exceed++;
			else if (didi + 9 > brp)
				results.Good++;
			else if (didi + 20 > brp)
				results.Fair++;
			else
				results.Bad++;

			return;
		}

		/// <summary>
		/// Transforms every fragment XML to HTML, then copies the template into finalReportFilename
		/// while expanding markers, and repeats the copy once on its own output. It always returns
		/// true, and it leaves a .pass1 copy beside the report.
		/// </summary>
		private bool MergeResultsDocument(Hashtable tableFilenames, Hashtable chartFilenames, Hashtable substitutionStrings,
											string reportTemplateFilename, string finalReportFilename, string resourceDirectory)
		{
			// generate the transforms source xml files required by the merger algorithm
			foreach( DictionaryEntry o in tableFilenames) 
			{
				// Keys are marker names. The values are FilenamePairs whose first path names the
				// fragment's XML and HTML and whose second names the XSLT.
				FilenamePair filenamePair			= o.Value as FilenamePair;

				string xmlFilename					= Path.ChangeExtension(filenamePair.fragmentPath, ".xml");
				string transformFilename			= Path.ChangeExtension(filenamePair.transformPath, ".xslt");

				// The dominant xslt file may not be in the same directory
				transformFilename					= Path.Combine(resourceDirectory, Path.GetFileName(transformFilename));
				
				// The HTML goes beside the XML under the same base name, which is where the
				// ##TABLE: handler reads it.
				string outputContent				= Path.ChangeExtension(filenamePair.fragmentPath, ".html");

				// Transform from xml to HTML and merge into final output report document 
				XmlUrlResolver xur				= new XmlUrlResolver();
				// The resolver passes the process's default credentials when the transform loads
				// or resolves external resources.
				xur.Credentials					= CredentialCache.DefaultCredentials;
				XslTransform transform			= new XslTransform();
                transform.Load(transformFilename, xur);
				transform.Transform(xmlFilename, outputContent, xur);
			}

			// The first pass reads the template. The second reads a copy of the first pass's
			// output, so markers that arrive through inserted text, or a second marker on a line,
			// are expanded then.
			string		src						= reportTemplateFilename;
			// Two pass algorithm where the pass 02 html file should compleltely
			// scrubbed of processing instructions
			for (int i = 0; i < 2; i++)
			{
				// Create a cached copy of the pass 02 Html file and process
				// processing instructions detected in the file
				using (StreamReader sr = File.OpenText(src))
				using (StreamWriter sw = new StreamWriter(finalReportFilename, false, System.Text.Encoding.UTF8, 512))
				{
					// Each line is handled for at most one marker kind, checked in the order
					// table, chart, text, dbtext. Every marker must be closed by "##" on the same
					// line.
					string s = "";
					string t = "";
					while ((s = sr.ReadLine()) != null)
					{
						// The prefix lengths used below are 8 for ##CHART: and ##TABLE:, 7 for
						// ##TEXT: and 9 for ##DBTEXT:.
						int chartStartPosition		= s.IndexOf("##CHART:");
						int textStartPosition		= s.IndexOf("##TEXT:");
						int	tableStartPosition		= s.IndexOf("##TABLE:");
						int dbTextStartPosition		= s.IndexOf("##DBTEXT:");
						int processingInstEndPos	= 0;

						// Ignore non-processing instruction lines
						if (chartStartPosition == -1 && textStartPosition == -1 && tableStartPosition == -1 && dbTextStartPosition == -1)
						{
							// Lines without markers are copied unchanged.
							sw.WriteLine(s);
							
							continue;
						}

						// Found a table
						if (tableStartPosition >= 0) 
						{
							// The name runs from after the prefix to the next "##". The whole line
							// is replaced by the fragment's HTML wrapped in a paragraph, so any
							// other text on that line is dropped.
							t					= s.Substring(tableStartPosition+8);							
							processingInstEndPos	= t.IndexOf("##");
							t						= t.Substring(0, processingInstEndPos);
							
							// An unknown table name writes a not-found paragraph in place of the
							// line.
							FilenamePair fp		= (FilenamePair) tableFilenames[t];
							if (fp == null)
							{
								sw.WriteLine("<p> FAILED TO FIND TABLE RESOURCE </p>");
							}	
							else
							{
								// Reads the .html that the transform loop wrote for this fragment.
								using (StreamReader sr2 = File.OpenText(Path.ChangeExtension(fp.fragmentPath, ".html")))
								{
									sw.WriteLine("<p>");
									while ((s = sr2.ReadLine()) != null)
									{
										sw.WriteLine(s);
									}
									sw.WriteLine("</p>");
								}
							}
						}
						else if (chartStartPosition >= 0) 
						{
							// A chart marker line becomes a centered image that refers to the
							// chart by bare file name, so the chart must sit beside the report.
							t					= s.Substring(chartStartPosition+8);							
							processingInstEndPos	= t.IndexOf("##");
							t						= t.Substring(0, processingInstEndPos);
							
							string chartFilename		= (string) chartFilenames[t];
							if (chartFilename == null) 
							{
								sw.WriteLine("<p> FAILED TO FIND CHART RESOURCE </p>");
							}	
							else 
							{
								string html				= string.Format("<p align='center'><img align='center' src='{0}'/></p>", Path.GetFileName(chartFilename));
								sw.WriteLine(html);
							}

						}
						else if (textStartPosition >= 0) 
						{
							// Only the marker itself is replaced, and the rest of the line is
							// kept.
							t					= s.Substring(textStartPosition+7);
							processingInstEndPos	= t.IndexOf("##");
							t						= t.Substring(0, processingInstEndPos);
							
							// The replaced span is prefix, name and closing "##". For example,
							// "##TEXT:COMPANYNAME##" is 7 + 11 + 2 = 20 characters.
							string replaceStr			= s.Substring(textStartPosition, 7+processingInstEndPos+2);
							string replaceWithStr		= (string) substitutionStrings[t];
							if (replaceWithStr == null) 
							{
								// A name missing from the table, or one whose value is null,
								// replaces the whole line with a not-found paragraph.
								sw.WriteLine("<p> FAILED TO FIND TEXT RESOURCE </p>");
							}
							else 
							{
								string str					= s.Replace(replaceStr, replaceWithStr);
								sw.WriteLine(str);
							}

						}
						else if (dbTextStartPosition >= 0) 
						{
							// DBTEXT names are keys into the reportText table rather than into the
							// substitution strings.
							t					= s.Substring(dbTextStartPosition+9);
							processingInstEndPos	= t.IndexOf("##");
							t						= t.Substring(0, processingInstEndPos);
							
							string replaceStr			= s.Substring(dbTextStartPosition, 9+processingInstEndPos+2);
							// The span arithmetic matches the TEXT case with a 9-character prefix,
							// and a null lookup writes the not-found paragraph.
							string replaceWithStr		= reportText.GetString("string", t);
							if (replaceWithStr == null) 
							{
								sw.WriteLine("<p> FAILED TO FIND DBTEXT RESOURCE </p>");
							}
							else 
							{
								string str					= s.Replace(replaceStr, replaceWithStr);
								sw.WriteLine(str);
							}

						}
					} // reading all the pass 01 html file source
				} // writing all the pass 01 html file source

				// Both passes write finalReportFilename. The copy feeds the second pass, and after
				// that pass it is made again.
				src = finalReportFilename + ".pass1";
				File.Copy(finalReportFilename, src, true);
			} // going over the two pass algo

			return true;
		}

		// See if there is an "error" file with the current locale is there, otherwise use the default locale
		private string WriteErrorFile(string errorType)
		{
			// Returns the path of a localized error page named error-nc-, the error type, a dash
			// and the culture, with .html. For example, "company" in fr-FR gives
			// error-nc-company-fr-FR.html in the resources directory.
			string defaultCulture = GlobalContext.ApplicationManager.DefaultCulture;
			string errorFilenameFormat = "error-nc-";
			string culture = GlobalContext.ApplicationManager.CurrentCulture;
			string resourcesDirectory = GlobalContext.ResourcesDirectory;

			string errorFilename = errorFilenameFormat + errorType + "-" + culture + ".html";      
			string fullFilename = Path.Combine(resourcesDirectory, errorFilename);

			// When the current culture has no such page, the default culture's name is used. That
			// file's existence is not checked.
			if (!File.Exists(fullFilename))
			{
				errorFilename = errorFilenameFormat + errorType + "-" + defaultCulture + ".html";      
				fullFilename = Path.Combine(resourcesDirectory, errorFilename);
			}

			// The caller returns this path in place of a report path.
			return fullFilename;
		}
	}
}
