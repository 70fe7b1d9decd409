/*
 * Two result sets are scored against the AnswerReport and Section lookup tables. DoCalculations
 * scores customerResults under the "BRP." prefix and post-processes it, then scores surveyResults without a prefix, carrying
 * IDs marked obsolete in the first pass into the second through invisibleQandATable. Each
 * CalculateResults pass loads answer rows into answersTable, reads selections from the results,
 * marks obsoleted IDs, sets items enabled or disabled, sums per-key values in the shared
 * hashtables and writes them as prefixed cells. The shared tables are cleared at the start of each
 * pass and after both passes. The private helpers forward to the stored survey and work only after
 * DoCalculations has set it.
 */
using System;
using System.Data;
using System.Collections;
using TALBETRA.Controls;
using GALBETEC.Calculations;

namespace CalculationsPackage {

/// <summary>
/// Holds one AnswerReport row plus its selection state for the current pass.
/// </summary>
public class AnswerEntry
{
	public string 	questionID = string.Empty;
	public string 	answerID = string.Empty;
	public double	obsoleteScore = 0;
	public double	valueTrue = 0 ;
	public double	valueFalse = 0;
	public double	subcategoryMaturity = 0;
	public string	categoryID = "";
	public string	subcategoryID = "";
	public string	sectionID = "";
	public bool 	isObsolete = false;
	public bool 	isSelected = false;
	/// <summary>
	/// Set only for answers found in the results being scored; only such entries add to the
	/// selected/unselected sums, while the obsolete-score loop uses every loaded answer.
	/// </summary>
	public bool 	isUsed = false;

}
public class AnswersTable : Hashtable
{
}
public class Calculations : ICalculations
{
	AnswersTable answersTable;
	/// <summary>
	/// Both map a question or answer ID to a bool: true means obsolete, false means seen disabled
	/// or hidden but not obsoleted. invisibleQandATable is not emptied by ClearTables, so it
	/// survives into the next pass.
	/// </summary>
	Hashtable obsoleteQandATable, invisibleQandATable;
	Hashtable subCategoryScore, sectionScore, areaScore;
	Hashtable subcategoryMaturity, sectionMaturity, areaMaturity;
	Results survey = null;

	public Calculations()
	{
		answersTable = new AnswersTable();
		obsoleteQandATable = new Hashtable();
		invisibleQandATable = new Hashtable();

		subCategoryScore = new Hashtable();
		sectionScore = new Hashtable();
		areaScore = new Hashtable();
		
		subcategoryMaturity = new Hashtable();
		sectionMaturity = new Hashtable();
		areaMaturity = new Hashtable();
	}
    public void DoCalculations(TALBETRA.Controls.ITableLookup dt, Results partnerResults, Results customerResults, Results surveyResults)
	{
		survey = surveyResults;	// Store survey to be able to use set/getDouble etc.

		// Cleared so the first pass starts with no carried-over IDs; if customerResults is read-only, the clone
		// below is also empty because obsoleteQandATable was emptied at the end of the previous
		// call.
		invisibleQandATable.Clear();
		CalculateResults( dt, customerResults, "BRP." );
		SpecialBRPCalculations(customerResults, "BRP.");

		// Takes a copy because the next CalculateResults empties obsoleteQandATable first; items
		// obsoleted in customerResults are then disabled and scored as obsolete in surveyResults.
		invisibleQandATable = obsoleteQandATable.Clone() as Hashtable;
		CalculateResults( dt, surveyResults, "" );
		ClearTables();
	}
	private void ClearTables()
	{
		answersTable.Clear();
		obsoleteQandATable.Clear();
		subCategoryScore.Clear();
		sectionScore.Clear();
		areaScore.Clear();
		
		subcategoryMaturity.Clear();
		sectionMaturity.Clear();
		areaMaturity.Clear();
	}
	private void CalculateResults( TALBETRA.Controls.ITableLookup dt, Results results,
		string prefix)
	{
		if (results.ReadOnly)
			return;

		ClearTables();	// Initialize
		results.BeginUpdate();
		string identifier;

		// load all of the answers
		int numAnswers;
		AnswerEntry aEntry;
		
		numAnswers = dt.HNumRows("AnswerReport");
		// Rows are numbered from 1; a row whose lookups throw is skipped, and a repeated
		// identifier reuses and overwrites the same entry.
		for (int row = 1; row <= numAnswers; row++)
		{
			try 
			{
				identifier = dt.HLookupString("Identifier", "AnswerReport",row);
				if (identifier.StartsWith("A"))
				{
					aEntry = answersTable[identifier] as AnswerEntry;
					if (aEntry == null)
						aEntry = new AnswerEntry();
					aEntry.answerID = identifier;
					aEntry.obsoleteScore = dt.VLookupDouble(identifier, "AnswerReport",
						dt.LookupColumnIndex("Score if Obsoleted", "AnswerReport"));
					aEntry.questionID = dt.VLookupString(identifier, "AnswerReport",
						dt.LookupColumnIndex("QuestionIdentifier", "AnswerReport"));
					aEntry.categoryID = dt.VLookupString(identifier, "AnswerReport",
						dt.LookupColumnIndex("CategoryID", "AnswerReport"));
					aEntry.subcategoryID = dt.VLookupString(identifier, "AnswerReport",
						dt.LookupColumnIndex("SubcategoryID", "AnswerReport"));
					aEntry.sectionID = dt.VLookupString(identifier, "AnswerReport",
						dt.LookupColumnIndex("SectionID", "AnswerReport"));
					aEntry.valueTrue = dt.VLookupDouble(identifier, "AnswerReport",
						dt.LookupColumnIndex("ValueTrue", "AnswerReport"));
					aEntry.valueFalse = dt.VLookupDouble(identifier, "AnswerReport",
						dt.LookupColumnIndex("ValueFalse", "AnswerReport"));
					aEntry.subcategoryMaturity = dt.VLookupDouble(identifier, "AnswerReport",
						dt.LookupColumnIndex("Maturity Multiplier", "AnswerReport"));
					aEntry.isSelected = false;
					answersTable[identifier] = aEntry;
				}
			}
			catch
			{
			}
		}

		// Determine the selected Answers

		System.Collections.IDictionaryEnumerator de = results.GetEnumerator();
		string qID,aID;
		while (de.MoveNext())
		{
			bool selected;
			qID = de.Key.ToString();
			aID = string.Empty;

			// The ID before the first dot is checked. A disabled or hidden item not yet in the
			// table is stored as false, so the loops below re-enable it unless a selected answer
			// marks it true; the null check keeps an earlier true from being overwritten.
			if (qID.IndexOf('.') >= 0)
			{
				/*************************/
				/*** .Enabled, .Visible***/
				/*************************/
				qID = qID.Substring(0,qID.IndexOf("."));
				// If the answer result is disabled, its due to obsoletion (since I did before this
				//SetEnabled(true)).  Make sure that the obsoleteQandATable reflects this fact.
				if (!results.GetEnabled(qID) && (obsoleteQandATable[qID] == null))
					obsoleteQandATable[qID] = false;
				if (!results.GetVisible(qID) && (invisibleQandATable[qID] == null))
					invisibleQandATable[qID] = false;

				continue;
			}
			// For a question key, the result text names the chosen answer, which is treated as
			// selected.
			if (qID.StartsWith("Q"))
			{
				/*************************/
				/*** QUESTIONS  ***/
				/*************************/
				aID = results.GetText(qID);
				selected = true;
			}
			else 
			{
				/*************************/
				/*** ANSWERS  ***/
				/*************************/
				if (!qID.StartsWith("A"))
					continue;
				aID = qID;	// For Some labels it should be set to text results.GetText(qID)
				selected = results.GetBoolean(qID);
			}
			string qid = dt.VLookupString(aID, "AnswerReport",
				dt.LookupColumnIndex("QuestionIdentifier", "AnswerReport"));
			// An ID that AnswerReport maps to no question gives an empty string and is skipped, so
			// it neither scores nor obsoletes anything.
			if (string.Empty == qid)
				continue;

			{
				// Find answer entry
				try
				{
					aEntry = answersTable[aID] as AnswerEntry;
					// An entry created here has zero values and empty IDs, so it adds nothing to
					// the sums.
					if (aEntry == null)
						aEntry = new AnswerEntry();
					aEntry.isUsed = true;
					aEntry.isSelected = selected;
					answersTable[aID] = aEntry;

				}
				catch
				{
					continue;
				}
				if (selected)
				{
					// Find what this obsolete
					string obsoletedQs = dt.VLookupString(aID, "AnswerReport",
						dt.LookupColumnIndex("Obsoletes Qs", "AnswerReport"));
					string obsoletedAs = dt.VLookupString(aID, "AnswerReport",
						dt.LookupColumnIndex("Obsoletes As", "AnswerReport"));

					string obsoletedIDs = string.Empty;
					// Answer IDs are placed before question IDs; for example "A5, A6" and "Q9"
					// become "A5, A6,Q9".
					if (obsoletedAs.Length > 0)
					{
						if (obsoletedQs.Length > 0)
							obsoletedIDs = obsoletedAs + "," + obsoletedQs;
						else
							obsoletedIDs = obsoletedAs;
					}
					else
						if (obsoletedQs.Length > 0)
							obsoletedIDs = obsoletedQs;
					if (obsoletedIDs.Length > 0)
					{
						// Each comma-separated piece is trimmed of spaces and marked true; "A5,
						// A6,Q9" marks A5, A6 and Q9 as obsolete.
						while (obsoletedIDs.Length != 0)
						{
							int comma = obsoletedIDs.IndexOf(',');
							if (comma == -1)
							{
								obsoletedIDs = obsoletedIDs.Trim(' ');
								obsoleteQandATable[obsoletedIDs] = true;
								obsoletedIDs = string.Empty;
							}
							else
							{
								string obsoletedID = obsoletedIDs.Substring(0,comma);
								obsoletedID = obsoletedID.Trim(' ');
								obsoleteQandATable[obsoletedID] = true;
								obsoletedIDs = obsoletedIDs.Substring(comma+1);
							}
						}
					}
				}
			}
		}

		// Calculate the score and maturity
		foreach (DictionaryEntry qandaName in invisibleQandATable)
		{
			// A true entry disables the item and marks it obsolete for this pass; a false entry
			// enables it.
			results.SetEnabled(qandaName.Key.ToString(), !((bool) qandaName.Value));
			if ((bool) qandaName.Value)
				obsoleteQandATable[qandaName.Key] = true;
		}
		foreach (DictionaryEntry qandaName in obsoleteQandATable)
		{
			string qandaStr = qandaName.Key.ToString();
			if ((bool) qandaName.Value)
			{
				results.SetEnabled(qandaStr, false);
				// Only keys equal to an answer's questionID add scores; an obsoleted answer ID is
				// only disabled. Every answer of the obsolete question adds its obsoleteScore, so
				// three answers scoring 2 each add 6.
				foreach (DictionaryEntry tmpAnswer in answersTable)
				{
					aEntry = tmpAnswer.Value as AnswerEntry;
					if (aEntry.questionID == qandaStr)
					{
						// SubCategoryScore
						if (subCategoryScore[aEntry.subcategoryID] != null)
							subCategoryScore[aEntry.subcategoryID] = (double) subCategoryScore[aEntry.subcategoryID] + aEntry.obsoleteScore;
						else
							subCategoryScore[aEntry.subcategoryID] = aEntry.obsoleteScore;

						// SectionScore
						if (sectionScore[aEntry.sectionID] != null)
							sectionScore[aEntry.sectionID] = (double) sectionScore[aEntry.sectionID] + aEntry.obsoleteScore;
						else
							sectionScore[aEntry.sectionID] = aEntry.obsoleteScore;
						
						// AreaScore
						identifier = dt.VLookupString(aEntry.sectionID, "Section",
							dt.LookupColumnIndex("ParentID", "Section"));
						// The area is the ParentID of the answer's section in the Section table.
						if (identifier != null)
						{
							if (areaScore[identifier] != null)
								areaScore[identifier] = (double) areaScore[identifier] + aEntry.obsoleteScore;
							else
								areaScore[identifier] = aEntry.obsoleteScore;
						}
					}
				}
			}
			else
				results.SetEnabled(qandaStr, true);
		}
		// Calculate Score
		foreach (DictionaryEntry tmpAnswer in answersTable)
		{
			double valueTmp = 0;
			double maturityTmp = 0;
			aEntry = tmpAnswer.Value as AnswerEntry;
			// Unused answers add nothing, but used obsolete answers still add 0, so their keys
			// still get output cells.
			if (aEntry.isUsed)
			{
				bool isObsolete = false;
				if (obsoleteQandATable[aEntry.questionID] != null)
					isObsolete = (bool) obsoleteQandATable[aEntry.questionID];
				// With valueTrue 4, valueFalse 1 and maturity 0.5, a selected answer adds 4 and
				// 0.5, an unselected one adds 1 and 0.
				if (!isObsolete)
				{
					results.SetEnabled(aEntry.questionID, true);
					if (aEntry.isSelected)
					{
						valueTmp += aEntry.valueTrue;
						maturityTmp += aEntry.subcategoryMaturity;
					}
					else
						valueTmp += aEntry.valueFalse;
				}
				
				// SubCategoryScore
				if (subCategoryScore[aEntry.subcategoryID] != null)
					subCategoryScore[aEntry.subcategoryID] = (double) subCategoryScore[aEntry.subcategoryID] + valueTmp;
				else
					subCategoryScore[aEntry.subcategoryID] = valueTmp;

				// SectionScore
				if (sectionScore[aEntry.sectionID] != null)
					sectionScore[aEntry.sectionID] = (double) sectionScore[aEntry.sectionID] + valueTmp;
				else
					sectionScore[aEntry.sectionID] = valueTmp;

				// AreaScore
				identifier = dt.VLookupString(aEntry.sectionID, "Section",
					dt.LookupColumnIndex("ParentID", "Section"));
				if (identifier != null)
				{
					if (areaScore[identifier] != null)
						areaScore[identifier] = (double) areaScore[identifier] + valueTmp;
					else
						areaScore[identifier] = valueTmp;
				}

				// SubcategoryMaturity
				if (subcategoryMaturity[aEntry.subcategoryID] != null)
					subcategoryMaturity[aEntry.subcategoryID] = (double) subcategoryMaturity[aEntry.subcategoryID] + maturityTmp;
				else
					subcategoryMaturity[aEntry.subcategoryID] = maturityTmp;
				
				// SectionMaturity
				if (sectionMaturity[aEntry.sectionID] != null)
					sectionMaturity[aEntry.sectionID] = (double) sectionMaturity[aEntry.sectionID] + maturityTmp;
				else
					sectionMaturity[aEntry.sectionID] = maturityTmp;

				// AreaMaturity
				identifier = dt.VLookupString(aEntry.sectionID, "Section",
					dt.LookupColumnIndex("ParentID", "Section"));
				if (identifier != null)
				{
					if (areaMaturity[identifier] != null)
						areaMaturity[identifier] = (double) areaMaturity[identifier] + maturityTmp;
					else
						areaMaturity[identifier] = maturityTmp;
				}

			}
		}

		// Set the Results Spreadsheet Cells.
		// ** SCR **
		foreach (DictionaryEntry scrItem in subCategoryScore)
		{
			// SCR cells hold the raw subcategory sums with no multiplier.
			results.SetDouble(prefix + "SCR." + (string)scrItem.Key,
				(double) scrItem.Value);
		}
		// ** SRW **
		foreach (DictionaryEntry scrItem in sectionScore)
		{
			double score = (double) scrItem.Value;
			double multiplier = dt.VLookupDouble((string)scrItem.Key, "Section",
				dt.LookupColumnIndex("Multiplier", "Section"));
			results.SetDouble(prefix + "SR." + (string)scrItem.Key, score);
			// A zero multiplier leaves the sum unchanged: 10 stays 10 with multiplier 0 and
			// becomes 15 with 1.5.
			if (multiplier != 0)
				score *= multiplier;
			results.SetDouble(prefix + "SRW." + (string)scrItem.Key,
				score);
		}
		// ** ARW **
		double totalScoreW = 0;
		foreach (DictionaryEntry scrItem in areaScore)
		{
			double score = (double) scrItem.Value;
			// Area keys are looked up in the Section table too, so an area's multiplier comes from
			// its own Section row.
			double multiplier = dt.VLookupDouble((string)scrItem.Key, "Section",
				dt.LookupColumnIndex("Multiplier", "Section"));
			results.SetDouble(prefix + "AR." + (string)scrItem.Key, score);
			if (multiplier != 0)
				score *= multiplier;
			results.SetDouble(prefix + "ARW." + (string)scrItem.Key,
				score);
			// TSW.Score sums the weighted area values, not the section values.
			totalScoreW += score;
		}
		// ** TSW **
		results.SetDouble(prefix + "TSW.Score", totalScoreW);
	
		// ** SCM **
		foreach (DictionaryEntry scrItem in subcategoryMaturity)
		{
			// Maturity sums are written without any multiplier; TM.Score below totals the area
			// sums.
			results.SetDouble(prefix + "SCM." + (string)scrItem.Key,
				(double) scrItem.Value);
		}
		// ** SM **
		foreach (DictionaryEntry scrItem in sectionMaturity)
		{
			results.SetDouble(prefix + "SM." + (string)scrItem.Key,
				(double) scrItem.Value);
		}
		// ** AM **
		double totalMaturity = 0;
		foreach (DictionaryEntry scrItem in areaMaturity)
		{
			double maturity = (double) scrItem.Value;
			results.SetDouble(prefix + "AM." + (string)scrItem.Key,
				maturity);
			totalMaturity += maturity;
		}
		// ** TM **
		results.SetDouble(prefix + "TM.Score", totalMaturity);
		results.EndUpdate();
	}

	// The BRP scoring scales the section scores 3 to 6 by the value of section 7
	// and sums them into the BRP total
	private void SpecialBRPCalculations(Results results, string prefix)
	{
		if (results.ReadOnly)
		{
			return;
		}
		results.BeginUpdate();
		// Reads cells written by CalculateResults with the same prefix, so it must follow that
		// pass. Values are overwritten in place, so a second run would scale them again; SRW.7
		// itself is left as is and not added to the total.
		double mult =  results.GetDouble(prefix + "SRW.7");
		double scaledScore;
		double total = 0;

		// With SRW.7 = 2 and SRW.3 to SRW.6 = 1, 2, 3, 4, the cells become 2, 4, 6, 8 and
		// BRPW.Score is 20.
		scaledScore = results.GetDouble(prefix + "SRW.3") * mult;
		total += scaledScore;
		results.SetDouble(prefix + "SRW.3", scaledScore);

		scaledScore = results.GetDouble(prefix + "SRW.4") * mult;
		total += scaledScore;
		results.SetDouble(prefix + "SRW.4", scaledScore);

		scaledScore = results.GetDouble(prefix + "SRW.5") * mult;
		total += scaledScore;
		results.SetDouble(prefix + "SRW.5", scaledScore);

		scaledScore = results.GetDouble(prefix + "SRW.6") * mult;
		total += scaledScore;
		results.SetDouble(prefix + "SRW.6", scaledScore);

		results.SetDouble(prefix + "BRPW.Score", total);
		results.EndUpdate();
	}
	
	double ABS(double number)
	{
		return Math.Abs(number);
	}

	/// <summary>
	/// Rounds up to a whole number only when the second argument is 0; any other value returns the
	/// number unchanged.
	/// </summary>
	double ROUNDUP(double number, int digits)
	{
		if (digits == 0)
			return Math.Ceiling(number);
		else
			return number;
	}
		
	int DATEDIF(string startDate, string endDate, string interval)
	{
		try
		{
			DateTime start = DateTime.Parse(startDate);
			DateTime end = DateTime.Parse(endDate);
			
			// Whole years are counted as elapsed days divided by 365 with integer division, so 730
			// days give 2 and 364 give 0; a parse failure returns 0.
			TimeSpan elapsed = new TimeSpan(end.Ticks - start.Ticks);
			return (elapsed.Days)/365;
		}
		catch {}
		return 0;
	}

	/// <summary>
	/// These wrappers act on survey, which stays null until DoCalculations runs.
	/// </summary>
	void SetText(string id, string value)
	{
		survey.SetText(id, value);
	}
	string GetText(string id, string defaultValue)
	{
		return survey.GetText(id,defaultValue);
	}
	string GetText(string id)
	{
		return survey.GetText(id);
	}
	int GetInteger(string id)
	{
		return survey.GetInteger(id);
	}
	bool GetBoolean(string id)
	{
		return survey.GetBoolean(id);
	}
	void SetInteger(string id, int value)
	{
		survey.SetInteger(id, value);
	}
	void SetDouble(string id, double value)
	{
		if (Double.IsInfinity(value) || Double.IsNaN(value) )		// Division by 0 can yield an invalid value, and ABS will crash if value is invalid
			value = 0;
		// Writes only when the value differs from the stored one, so unchanged cells are not
		// rewritten.
		if (ABS(value-GetDouble(id)) >= Double.Epsilon)
			survey.SetDouble(id, value);
	}
	double GetDouble(string id, double defaultValue)
	{
		return survey.GetDouble(id,defaultValue);
	}
	double GetDouble(string id)
	{
		return survey.GetDouble(id);
	}
	double RoundPercent(double x)
	{
		// Rounds to three decimals with halves going up for positive values: 0.1235 becomes 0.124
		// and 0.12345 becomes 0.123.
		return (int)(x*1000 + 0.5) / 1000.0;
	}
	bool GetEmpty(string id)
	{
		return survey.GetEmpty(id);
	}
}}
