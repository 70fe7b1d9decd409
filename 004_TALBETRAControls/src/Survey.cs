/*
 * Builds a questionnaire from an XML definition, optionally loads reference tables from a
 * decrypted XML file, and answers spreadsheet-style lookups over those tables. The private
 * constructor runs the whole load: it creates the results object, parses the survey, fills the
 * table hashtables, and builds the root section, writing an initial results file if none exists.
 * Every table lookup reads from hashtables keyed by dotted strings that LoadSurveyTable builds
 * once. V-lookups resolve a column index and a first-column value into the column-name and
 * row-index key that the H-lookups read. Completion counting, saving and report generation are
 * passed on to the root section, the results object and the supplied callback.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Text;

using TALBETRA.Utility;

namespace TALBETRA.Controls
{
    /// <summary>
    /// Table data is held in flat Hashtables rather than grids, so every lookup is one string-keyed
    /// read. A missing key yields null, which each lookup turns into a default value.
    /// </summary>
    public class Survey : ITableLookup
    {
        const string OVERRIDE_SUFFIX = ".Override";
        const string DEFAULT_SUFFIX = ".Default";
        const string APPLIES_SUFFIX = ".Applies";

        string surveyFilename;
        string zdtFilename;
        string resultsFilename;
        string bestPracticesFilename;
        Results surveyResults;
        SurveyItemSection mainSurveyItemSection;
        ReportGeneratorDelegate reportGeneratorDelegate = null;
        public ReportControlCreationDelegate reportControlCreationDelegate = null;
        
        /// <summary>
        /// Full load, including the encrypted table file and both report delegates; every overload
        /// ends in the same private constructor.
        /// </summary>
        public static Survey Load(string defaultCurrency,
                                  string surveyFilename,
                                  string zdtFilename,
                                  string resultsFilename,
                                  string bestPracticesFilename,
                                  ReportGeneratorDelegate reportGeneratorDelegate,
                                  ReportControlCreationDelegate reportControlCreationDelegate)
        {
            return new Survey(defaultCurrency, surveyFilename, zdtFilename, resultsFilename, bestPracticesFilename, reportGeneratorDelegate, reportControlCreationDelegate);
        }

        /// <summary>
        /// Passes null for the table file, and File.Exists(null) returns false, so no tables are
        /// loaded and every lookup returns its default.
        /// </summary>
        public static Survey Load(string defaultCurrency,
                                  string surveyFilename,
                                  string resultsFilename,
                                  string bestPracticesFilename)
        {
            //user controls are loaded in the application project.
            //this function is provided to load custom survey without outputs.
            return new Survey(defaultCurrency, surveyFilename, null, resultsFilename, bestPracticesFilename, null, null);
        }        

        /// <summary>
        /// Like the four-argument overload, but BestPracticesFilename also stays null.
        /// </summary>
        public static Survey Load(string defaultCurrency,
                                  string surveyFilename,                                  
                                  string resultsFilename)
        {
            //user controls are loaded in the application project.
            //this function is provided to load custom survey without outputs.
            return new Survey(defaultCurrency, surveyFilename, null, resultsFilename, null, null, null);
        }

        /// <summary>
        /// Contains the hash table for storing the table column names as values.
        /// The hash key is created by concatenating the table name with string representation
        /// of the integer index corresponding to the column.
        /// </summary>
        Hashtable surveyTablesColNamesTable = new Hashtable();

        /// <summary>
        /// Contains the hash table for storing the indices of the columns in
        /// the table. Indices start from 0 to (N-1), where N is the number of
        /// columns in the table.
        /// </summary>
        Hashtable surveyTablesColIndexTable = new Hashtable();

        /// <summary>
        /// Contains the hash table where each key is created by concatenating the
        /// TABLE NAME, the COLUMN NAME corresponding to the required value and the
        /// ROW INDEX NUMBER, all delimited by a dot.
        /// </summary>
        Hashtable surveyTablesLookupTable = new Hashtable();

        /// <summary>
        /// Contains the hash table where each key is created by concatenating the
        /// TABLE NAME with the first words (text) of the rows in the corresponding
        /// table. It is used in the VLookup approach of accessing values from the
        /// table. A user request the column name, which is concatenated with the
        /// table name and used to get the column index from the surveyTablesColIndexTable.
        /// Once the column index is known, user request the value of the first words of
        /// the row, which is concatenated with the table name and used to get the index
        /// of the row.
        /// </summary>
        Hashtable surveyTablesVLookupTable = new Hashtable();

        /// <summary>
        /// Contains the hash table where each key is the table name and the value is the
        /// number of rows in the table.
        /// </summary>
        Hashtable numRows = new Hashtable();

        /// <summary>
        /// Contains the hash table where each key is the table name and the value is the
        /// number of columns in the table.
        /// </summary>
        Hashtable numCols = new Hashtable();
        
        /// <summary>
        /// The constructor does all loading, so file and XML exceptions from LoadSurvey reach the
        /// caller of Load.
        /// </summary>
        private Survey(string defaultCurrency,
                       string surveyFilename,
                       string zdtFilename,
                       string resultsFilename,
                       string bestPracticesFilename,
                       ReportGeneratorDelegate reportGeneratorDelegate,
                       ReportControlCreationDelegate reportControlCreationDelegate)
        {
            this.surveyFilename = surveyFilename;
            this.zdtFilename = zdtFilename;
            this.resultsFilename = resultsFilename; 
            this.bestPracticesFilename = bestPracticesFilename;
            this.reportGeneratorDelegate = reportGeneratorDelegate;
            this.reportControlCreationDelegate = reportControlCreationDelegate;
            // The results object must exist before LoadSurvey, because LoadSurvey may set its
            // identifier and save it.
            surveyResults = new Results(resultsFilename, defaultCurrency, false);
            LoadSurvey();
        }

        public string SurveyFilename
        {
            get
            {
                return surveyFilename;
            }
        }

        public string ZdtFilename
        {
            get
            {
                return zdtFilename;
            }
        }

        public string ResultsFilename
        {
            get
            {
                return resultsFilename;
            }
        }

        public string BestPracticesFilename
        {
            get
            {
                return bestPracticesFilename;
            }
        }

        public SurveyItemSection MainSurveyItemSection
        {
            get
            {
                return mainSurveyItemSection;
            }
        }

        public Results SurveyResults
        {
            get
            {
                return surveyResults;
            }
        }

        /// <summary>
        /// TRUE if survey is compete, FALSE otherwise.
        /// </summary>
        public bool Complete
        {
            get
            {
                // Throws NullReferenceException if the survey file was missing at load, because
                // the root section is then never built; SaveResults relies on this property too.
                return mainSurveyItemSection.Complete;
            }
        }

        #region ITableLookup interface implementations
        /// <summary>
        /// Returns a double from the table using table name, column name and row index.
        /// Row indices are non-zero index numbers
        /// </summary>
        public double HLookupDouble(string lookupValue, string tableArray, int rowIndexNum, int dummy)
        {
            return HLookupDouble(lookupValue, tableArray, rowIndexNum);
        }

        /// <summary>
        /// Looks up a value by table name, column name and row number. Row numbers count the header
        /// row as 1, so the first data row is 2. For a table "Rates" with header Region,Fee and
        /// data row North,12.5, the call ("Fee", "Rates", 2) reads key "Rates.Fee.2" and returns
        /// 12.5.
        /// </summary>
        public double HLookupDouble(string lookupValue, string tableArray, int rowIndexNum)     // Original
        {
            // Excel equilvalant for HLookup is this
            //H/VLOOKUP (lookup_value,table_array,col_/row_index_num,[range_lookup])
            //range_lookup defaults to TRUE.
            // col/row_index_num is defaulted to non-zero indexes.
            object cellValue = surveyTablesLookupTable[string.Format("{0}.{1}.{2}", tableArray, lookupValue, rowIndexNum)];

            // Cells that did not parse as numbers are stored as strings, and blank cells are not
            // stored at all; both give 0 here.
            if (cellValue is double)
            {
                return (double)cellValue;
            }
            else
            {
                return 0;
            }
        }

        public string HLookupString(string lookupValue, string tableArray, int rowIndexNum, int dummy)
        {
            return HLookupString(lookupValue, tableArray, rowIndexNum);
        }

        /// <summary>
        /// A numeric cell is returned as double.ToString(), which formats with the current culture,
        /// so the text may differ from the raw cell text.
        /// </summary>
        public string HLookupString(string lookupValue, string tableArray, int rowIndexNum)     // Original
        {
            object cellValue = surveyTablesLookupTable[string.Format("{0}.{1}.{2}", tableArray, lookupValue, rowIndexNum)];

            if (cellValue is string)
            {
                return (string)cellValue;
            }
            else if (cellValue is double)
            {
                return cellValue.ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        #endregion

        /// <summary>
        /// Saves with the current completion flag, so a finished survey is saved as complete.
        /// </summary>
        public void SaveResults()
        {
            surveyResults.Save(Complete);
        }

        /// <summary>
        /// Both counters are passed by ref to the root section, so the caller should start them at
        /// zero.
        /// </summary>
        public void CompletedItems(ref int nItems,
                                   ref int nComplete)
        {
            mainSurveyItemSection.CompletedItems(ref nItems, ref nComplete);
        }

        /// <summary>
        /// Returns null when no report generator was supplied, for example when one of the shorter
        /// Load overloads was used.
        /// </summary>
        public string GenerateReport(string reportType, object surveyParameters)
        {
            if (reportGeneratorDelegate != null)
            {
                return reportGeneratorDelegate(this, new ReportGenerateEventArgs(reportType, surveyParameters));
            }
            return null;
        }

        /// <summary>
        /// If the survey file is absent, the method stops before anything else is loaded: no
        /// tables, no root section and no results file.
        /// </summary>
        private void LoadSurvey()
        {
            if (!File.Exists(surveyFilename))
            {
                return;
            }
            
            XmlDocument surveyXmlDoc = new XmlDocument();
            surveyXmlDoc.Load(surveyFilename);

            XmlAccessor surveyAccessor = new XmlAccessor(surveyXmlDoc.DocumentElement);

            // The table file is read whole into memory and decrypted before it is parsed as XML. A
            // decryption or parse failure propagates out of the constructor.
            if (File.Exists(zdtFilename))
            {
                XmlDocument surveyDataDoc = new XmlDocument();
                CipherWrapper cipher = new CipherWrapper();
                byte[] encryptedBytes;

                using (FileStream fStream = File.OpenRead(zdtFilename))
                {
                    encryptedBytes = new byte[fStream.Length];
                    fStream.Read(encryptedBytes, 0, (int)fStream.Length);
                }

                // Tables are filled before the section tree is built, so lookups through this
                // object during that construction already see them.
                byte[] bytes = cipher.DecryptMessage(encryptedBytes);
                surveyDataDoc.Load(new MemoryStream(bytes));
                LoadSurveyTables(surveyDataDoc);
            }
            
            // The root section is built from the first /survey/section node and is given this
            // object, so it can reach the lookups.
            XmlNode mainSurveyItemRootNode = surveyAccessor.GetXmlNode("/survey/section");
            mainSurveyItemSection = new SurveyItemSection(this, mainSurveyItemRootNode, 0);

            
            // A new results file is stamped with the survey's identifier and saved once as
            // incomplete, so it exists from then on.
            if (!File.Exists(resultsFilename)) //new file, does not exist
            {
                surveyResults.ResultsIdentifier = surveyAccessor.GetString("/survey/identifier");
                surveyResults.Save(false);
            }
            
        }

        private void LoadSurveyTables(XmlDocument surveyXmlDocument)
        {
			// The XPath is absolute, so only table elements directly under a root element named
			// tables are loaded.
			XmlNodeList tableList = surveyXmlDocument.DocumentElement.SelectNodes("/tables/table");
			foreach(XmlNode tableNode in tableList)
			{
				LoadSurveyTable(tableNode);
			}
		}

        /// <summary>
        /// Fills all the lookup hashtables for one table. Row 0 holds the column names, and each
        /// later row i is stored under row number i + 1, which matches the 1-based Excel-style
        /// numbering that the H-lookups expect. The stored row count includes the header row.
        /// </summary>
        private void LoadSurveyTable(XmlNode xmlNodeTable)
        {
            XmlAccessor tableAccessor = new XmlAccessor(xmlNodeTable);
            string tableName = tableAccessor.GetString("identifier");
            string[] colNamesArray = null;
            System.Xml.XmlNodeList rowList = xmlNodeTable.SelectNodes("row");

            //save the row couunt for later retrieval
            numRows[tableName] = rowList.Count;

			for(int i=0; i<rowList.Count; i++)
			{
				XmlNodeList colList = rowList[i].SelectNodes("col");
                // Data rows are read only after a header has set colNamesArray. A data row with
                // more cells than the header would index past the array.
                if (i == 0)
                { //the first row is the header that contains col names.
                    colNamesArray = new string[colList.Count];

                    //save the col count for later retrieval
                    numCols[tableName] = colList.Count;

                    for (int j = 0; j < colList.Count; j++)
                    {
                        string colName = colList[j].InnerText;
                        // A blank header cell is named Col plus its 0-based position, so that
                        // column is still reachable by name. A repeated header name makes later
                        // columns overwrite earlier entries in the index and value tables.
                        if (StringUtility.IsEmpty(colName)) //in case it is empty,
                            colName = string.Format("Col{0}", j); //give it a unique name
                        colNamesArray[j] = colName;
                        // Column position to name, keyed by 0-based position. The V-lookups use
                        // this key, so their column argument is 0-based.
                        string colKey = string.Format("{0}.{1}", tableName, j);
                        surveyTablesColNamesTable[colKey] = colName;
                        colKey = string.Format("{0}.{1}", tableName, colName);
                        surveyTablesColIndexTable[colKey] = j;
                    }
                }
                else if (colNamesArray != null)
                {
                    for (int j = 0; j < colList.Count; j++)
                    {
                        string dataValue = colList[j].InnerText;
                        // Blank cells are not stored, so lookups on them return the default value
                        // rather than an empty entry.
                        if (!StringUtility.IsEmpty(dataValue))
                        {
                            string lookupValueKey = string.Format("{0}.{1}.{2}", tableName, colNamesArray[j], i + 1);
                            
                            //it stores double if value can be parsed to double value
                            //it stores string if value can not be parsed to double value
                            double number;
                            // Cells are parsed with invariant culture. NumberStyles.Number allows
                            // thousands separators and a leading sign, so "1,234.5" is stored as
                            // the double 1234.5, while "12%" stays a string.
                            if (double.TryParse(dataValue,
                                global::System.Globalization.NumberStyles.Number | global::System.Globalization.NumberStyles.AllowDecimalPoint,
                                global::System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out number))
                            {
                                surveyTablesLookupTable[lookupValueKey] = number;
                            }
                            else
                            {
                                surveyTablesLookupTable[lookupValueKey] = dataValue;
                            }
                        }
                        // The first cell of each row becomes that row's V-lookup key, even when it
                        // is blank. If two rows share a first value, the later row's number wins.
                        if (j == 0)
                        {
                            string vLookupKey = String.Format("{0}.{1}", tableName, dataValue);
                            //index is 1 base
                            surveyTablesVLookupTable[vLookupKey] = i + 1;
                        }
                    }
                }
            }
		}

        /// <summary>
        /// Returns the stored row count, which includes the header row, or 0 for an unknown table.
        /// </summary>
        public int HNumRows(string tableArray)     // Original
        {
            if( numRows[tableArray] == null )
                return 0;
            return (int)numRows[tableArray];
        }

        /// <summary>
        /// Returns the header row's cell count, or 0 for an unknown table.
        /// </summary>
        public int VNumCols(string tableArray)
        {
            if (numCols[tableArray] == null)
                return 0;
            return (int)numCols[tableArray];
        }

        /// <summary>
        /// Same lookup as the three-argument overload, except that any failure returns dummy
        /// instead of 0.
        /// </summary>
        public double VLookupDouble(string lookupValue, string tableArray, int colIndexNum, int dummy)
        {
            double retVal = dummy;
            try
            {
                // build kry to get column name first
                string colKeyForColName = $"{tableArray}.{colIndexNum}";
                string rowKeyForLookupVal = $"{tableArray}.{lookupValue}";

                string colName = (string)surveyTablesColNamesTable[colKeyForColName];
                // If the first-column value is unknown, the null cast to int throws, and the catch
                // returns the default. An unknown column instead produces a key with an empty
                // column name, and HLookup returns its own default.
                int rowIndex = (int)surveyTablesVLookupTable[rowKeyForLookupVal];

                retVal = HLookupDouble(colName, tableArray, rowIndex, dummy);
            }
            catch (Exception)
            {
            }
            return retVal;
        }

        /// <summary>
        /// Finds the row whose first cell equals lookupValue, then reads the column at 0-based
        /// position colIndexNum. With the Rates example, ("North", "Rates", 1) resolves "Rates.1"
        /// to Fee and "Rates.North" to row 2, and returns 12.5.
        /// </summary>
        public double VLookupDouble(string lookupValue, string tableArray, int colIndexNum)     // Original
        {
            double retVal = 0;
            try
            {
                // build kry to get column name first
                string colKeyForColName = $"{tableArray}.{colIndexNum}";
                string rowKeyForLookupVal = $"{tableArray}.{lookupValue}";

                string colName = (string)surveyTablesColNamesTable[colKeyForColName];
                int rowIndex = (int)surveyTablesVLookupTable[rowKeyForLookupVal];

                retVal = HLookupDouble(colName, tableArray, rowIndex);
            }
            catch (Exception)
            {
            }
            return retVal;
        }

        /// <summary>
        /// The dummy argument is only passed through to HLookupString; failures return an empty
        /// string.
        /// </summary>
        public string VLookupString(string lookupValue, string tableArray, int colIndexNum, int dummy)
        {
            string retVal = string.Empty;
            try
            {
                // build kry to get column name first
                string colKeyForColName = $"{tableArray}.{colIndexNum}";
                string rowKeyForLookupVal = $"{tableArray}.{lookupValue}";

                string colName = (string)surveyTablesColNamesTable[colKeyForColName];
                int rowIndex = (int)surveyTablesVLookupTable[rowKeyForLookupVal];

                retVal = HLookupString(colName, tableArray, rowIndex, dummy);
            }
            catch (Exception)
            {
            }
            return retVal;
        }

        /// <summary>
        /// Same resolution as VLookupDouble, with text results; any failure gives an empty string.
        /// </summary>
        public string VLookupString(string lookupValue, string tableArray, int colIndexNum)     // Original
        {
            string retVal = string.Empty;
            try
            {
                // build kry to get column name first
                string colKeyForColName = $"{tableArray}.{colIndexNum}";
                string rowKeyForLookupVal = $"{tableArray}.{lookupValue}";

                string colName = (string)surveyTablesColNamesTable[colKeyForColName];
                int rowIndex = (int)surveyTablesVLookupTable[rowKeyForLookupVal];

                retVal = HLookupString(colName, tableArray, rowIndex);
            }
            catch (Exception)
            {

            }
            return retVal;
        }

        /// <summary>
        /// Returns the 0-based position of a named column, or -1 when the table or column is
        /// unknown, because the null cast throws and the catch keeps -1.
        /// </summary>
        public int LookupColumnIndex(string lookupValue, string tableArray)     // Original
        {
            int retVal = -1;
            try
            {
                string colKeyForColIndex = $"{tableArray}.{lookupValue}";
                retVal = (int)surveyTablesColIndexTable[colKeyForColIndex];
            }
            catch
            {
            }
            return retVal;
        }
    }
}
