/*
 * Keeps survey answers in a hashtable keyed by identifier, where suffixed keys hold override,
 * default, applicability, currency, enabled and visible layers for the same base key, and reads
 * resolve those layers in a fixed order. Results are loaded from an XML file at construction and
 * changed through typed set methods. Each change raises ResultChanged, or the changed identifiers
 * are gathered between BeginUpdate and EndUpdate. The file is written back only while a modified
 * flag is set. A painter lays out text with bracket tags for bold, italic, underline and line
 * breaks into positioned runs and draws them, and two event argument classes carry report data.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections;
using System.Drawing;
using System.Globalization;


using TALBETRA.Utility;

namespace TALBETRA.Controls
{

	#region Results class
	/// <summary>
	/// Holds one survey's answers plus header values (identifier, currency, guid, complete and
	/// uploaded flags) that travel through the same XML file; the modified flag alone decides
	/// whether Save writes.
	/// </summary>
	public class Results
	{

		#region Private and internal fields

		/// <summary>
		/// Suffixes are appended to a base identifier to form layer keys and can be stacked, so
		/// CurrencyIdentifier(OverrideIdentifier("A")) gives "A.Override.Currency".
		/// </summary>
		private const string OVERRIDE_SUFFIX = ".Override";
		private const string DEFAULT_SUFFIX = ".Default";
		private const string APPLIES_SUFFIX = ".Applies";
		private const string CURRENCY_SUFFIX = ".Currency";
		private const string ENABLED_SUFFIX = ".Enabled";
		private const string VISIBLE_SUFFIX = ".Visible";

		/// <summary>
		/// Maps identifier to Result with one entry per key, so setting an identifier replaces the
		/// earlier value whatever its type.
		/// </summary>
		private Hashtable table = new Hashtable();

		/// <summary>
		/// Set by every change to the table or header values, and cleared only after SaveResults
		/// finishes writing.
		/// </summary>
		private bool modified = false;

		private string filename;
		private bool readOnly;

		private string resultsIdentifier;
		private bool resultsComplete;
		private bool resultsUploaded;
		private string resultsCurrency;
		private string resultsGuid;
		private CultureInfo resultsCultureInfo;

		/// <summary>
		/// While true, changed identifiers are gathered as keys of the table below instead of
		/// raising one event each, so an identifier changed twice is reported once.
		/// </summary>
		private bool batchResultChangedEvents;
		private Hashtable batchResultChangedIdentifierTable;

		#endregion

		#region Construction

		/// <summary>
		/// Initializes a new instance of the Results class loading a filename if
		/// it exists and using the readOnly parameter
		/// </summary>
		public Results(string filename, string defaultCurrency, bool readOnly)
		{
			// Currency is assigned before loading so the culture info exists even when no file is
			// found; a currency stored in the file then replaces it through the same property.
			// Because that property marks the object modified when the value changes from null, a
			// new object with a resolved currency counts as modified and the next Save writes.
			this.filename = filename;
			this.readOnly = readOnly;

			// assign a guid to the results
			resultsGuid = Guid.NewGuid().ToString();
			resultsUploaded = false;

			// synchronize currency for current results object
			ResultsCurrency = defaultCurrency;

			// load current results from file
			LoadResults();
		}

		#endregion

		#region Public properties



		/// <summary>
		/// Gets the source filename of current Results object
		/// </summary>
		public string Filename
		{
			get { return filename; }
		}

		/// <summary>
		/// Changing the identifier only marks the object modified; nothing is written until Save.
		/// </summary>
		public string ResultsIdentifier
		{
			get { return resultsIdentifier; }
			set
			{
				if (resultsIdentifier != value)
				{
					resultsIdentifier = value;
					modified = true;
				}
			}
		}

		public string ResultsGuid
		{
			get { return resultsGuid; }
		}

		/// <summary>
		/// Writes at once with complete set to true; Save only writes when modified, which was just
		/// set.
		/// </summary>
		public string NewGuid()
		{
			resultsGuid = Guid.NewGuid().ToString();
			modified = true;
			Save(true);
			return resultsGuid;
		}

		public bool ResultsComplete
		{
			get { return resultsComplete; }
		}

		/// <summary>
		/// An empty value falls back to the currency manager's default. On a real change the
		/// culture info is rebuilt, CurrencyChanged is raised and the object is marked modified;
		/// setting the same code again does nothing.
		/// </summary>
		public string ResultsCurrency
		{
			get { return resultsCurrency; }
			set
			{
				if (StringUtility.IsEmpty(value))
					value = GlobalContext.ApplicationManager.CurrencyManager.DefaultCurrency;

				if (resultsCurrency != value)
				{
					resultsCurrency = value;
					// A cloned culture is writable, so the currency symbol can be replaced without
					// touching the thread's culture; later changes to the thread culture are not
					// seen until the currency changes again.
					resultsCultureInfo = (CultureInfo)CultureInfo.CurrentCulture.Clone();
					resultsCultureInfo.NumberFormat.CurrencySymbol = GlobalContext.ApplicationManager.CurrencyManager.Symbol(resultsCurrency);
					OnCurrencyChanged(EventArgs.Empty);
					modified = true;
				}
			}
		}

		public CultureInfo ResultsCultureInfo
		{
			get { return resultsCultureInfo; }
		}

		public bool ReadOnly
		{
			get { return readOnly; }
		}

		/// <summary>
		/// Writes immediately when the flag changes, passing complete as true, so this setter also
		/// records the results as complete.
		/// </summary>
		public bool ResultsUploaded
		{
			get { return resultsUploaded; }
			set 
			{ 
				if (value != resultsUploaded)
				{
					resultsUploaded = value;
					modified = true;
					Save(true);
				}
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Calls do not nest: a second BeginUpdate is ignored and the first EndUpdate ends the
		/// batch.
		/// </summary>
		public void BeginUpdate()
		{
			if (!batchResultChangedEvents)
			{
				batchResultChangedEvents = true;
				batchResultChangedIdentifierTable = new Hashtable();
			}
		}

		/// <summary>
		/// Raises one ResultChanged carrying every identifier changed since BeginUpdate, or nothing
		/// if none changed; without a prior BeginUpdate it does nothing.
		/// </summary>
		public void EndUpdate()
		{
			if (batchResultChangedEvents)
			{
				batchResultChangedEvents = false;
				if (batchResultChangedIdentifierTable.Count > 0)
				{
					OnResultChanged(new ResultChangedEventArgs(batchResultChangedIdentifierTable));
				}
			}
		}

		/// <summary>
		/// Enumerates the raw table, including suffixed layer keys and currency entries without
		/// conversion.
		/// </summary>
		public IDictionaryEnumerator GetEnumerator()
		{
			return table.GetEnumerator();
		}
	
		#endregion

		#region Public result get methods
	
		/// <summary>
		/// Checks only the exact key, so an answer stored only as an override or default layer
		/// still counts as empty.
		/// </summary>
		public bool GetEmpty(string identifier)
		{
			return !table.Contains(identifier);
		}

		/// <summary>
		/// Enabled, visible and applies default to true when no boolean is stored. The lookup goes
		/// through GetBestResult on the suffixed key, so "A.Enabled" can itself be overridden by
		/// "A.Enabled.Override" or switched off by "A.Enabled.Applies" set to false.
		/// </summary>
		public bool GetEnabled(string identifier)
		{
			Result result;
			result = GetBestResult(EnabledIdentifier(identifier));
			if (result != null && result is ResultBoolean)
				return ((ResultBoolean)result).Value;
			else
				return true;
		}

		public bool GetVisible(string identifier)
		{
			Result result;
			result = GetBestResult(VisibleIdentifier(identifier));
			if (result != null && result is ResultBoolean)
				return ((ResultBoolean)result).Value;
			else
				return true;
		}

		public bool GetApplies(string identifier)
		{
			Result result;
			result = GetBestResult(AppliesIdentifier(identifier));
			if (result != null && result is ResultBoolean)
				return ((ResultBoolean)result).Value;
			else
				return true;
		}

		public string GetText(string identifier)
		{
			return GetText(identifier, string.Empty);
		}

		/// <summary>
		/// A stored result of another type, or a key switched off by its applies flag, yields the
		/// default just like a missing one.
		/// </summary>
		public string GetText(string identifier, string defaultValue)
		{
			Result result;
			result = GetBestResult(identifier);
			if (result != null && result is ResultText)
				return ((ResultText)result).Value;
			else
				return defaultValue;
		}

		public int GetInteger(string identifier)
		{
			return GetInteger(identifier, 0);
		}

		public int GetInteger(string identifier, int defaultValue)
		{
			Result result;
			result = GetBestResult(identifier);
			if (result != null && result is ResultInteger)
				return ((ResultInteger)result).Value;
			else
				return defaultValue;
		}

		public double GetDouble(string identifier)
		{
			return GetDouble(identifier, 0);
		}

		/// <summary>
		/// Accepts integers as well as doubles, and it is the only getter that sees currency
		/// entries, which GetBestResult returns as doubles already converted to USD by the currency
		/// manager.
		/// </summary>
		public double GetDouble(string identifier, double defaultValue)
		{
			Result result;
			result = GetBestResult(identifier);
			if (result != null)
			{
				if (result is ResultDouble)
					return ((ResultDouble)result).Value;
				else if (result is ResultInteger)
					return ((ResultInteger)result).Value;
			}
			return defaultValue;
		}

		public bool GetBoolean(string identifier)
		{
			return GetBoolean(identifier, false);
		}

		public bool GetBoolean(string identifier, bool defaultValue)
		{
			Result result;
			result = GetBestResult(identifier);
			if (result != null && result is ResultBoolean)
				return ((ResultBoolean)result).Value;
			else
				return defaultValue;
		}

		#endregion

		#region Public result set methods

		/// <summary>
		/// Each layer setter stores a boolean under the suffixed key through SetResult, so it
		/// throws on read-only results and reports the suffixed identifier, not the base one, as
		/// changed.
		/// </summary>
		public void SetEnabled(string identifier, bool resultValue)
		{
			SetResult(new ResultBoolean(EnabledIdentifier(identifier), resultValue));
		}

		public void SetVisible(string identifier, bool resultValue)
		{
			SetResult(new ResultBoolean(VisibleIdentifier(identifier), resultValue));
		}

		public void SetApplies(string identifier, bool resultValue)
		{
			SetResult(new ResultBoolean(AppliesIdentifier(identifier), resultValue));
		}

		public void SetText(string identifier, string resultValue)
		{
			SetResult(new ResultText(identifier, resultValue));
		}

		public void SetInteger(string identifier, int resultValue)
		{
			SetResult(new ResultInteger(identifier, resultValue));
		}

		public void SetDouble(string identifier, double resultValue)
		{
			SetResult(new ResultDouble(identifier, resultValue));
		}

		public void SetBoolean(string identifier, bool resultValue)
		{
			SetResult(new ResultBoolean(identifier, resultValue));
		}

		/// <summary>
		/// Removes only the exact key; the override, default and other layers of the same base
		/// identifier stay. Clearing a missing key raises nothing.
		/// </summary>
		public void Clear(string identifier)
		{
			if (table.Contains(identifier))
			{
				table.Remove(identifier);
				modified = true;
				DoResultChanged(identifier);
			}
		}

		#endregion

		#region Public standard value conversion methods

		/// <summary>
		/// Both conversions read the current ResultsCurrency on each call, so they follow later
		/// currency changes.
		/// </summary>
		public double DollarsFromSurvey(double value)
		{
			return GlobalContext.ApplicationManager.CurrencyManager.Convert(value, resultsCurrency, "USD");
		}

		public double SurveyFromDollars(double value)
		{
			return GlobalContext.ApplicationManager.CurrencyManager.Convert(value, "USD", resultsCurrency);
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// Plain concatenation with no check for an existing suffix, so applying the same helper
		/// twice doubles the suffix.
		/// </summary>
		static internal string DefaultIdentifier(string identifier)
		{
			return identifier + DEFAULT_SUFFIX;
		}

		static internal string OverrideIdentifier(string identifier)
		{
			return identifier + OVERRIDE_SUFFIX;
		}

		static internal string AppliesIdentifier(string identifier)
		{
			return identifier + APPLIES_SUFFIX;
		}

		static internal string CurrencyIdentifier(string identifier)
		{
			return identifier + CURRENCY_SUFFIX;
		}

		static internal string EnabledIdentifier(string identifier)
		{
			return identifier + ENABLED_SUFFIX;
		}

		static internal string VisibleIdentifier(string identifier)
		{
			return identifier + VISIBLE_SUFFIX;
		}

		#endregion

		#region Internal result methods

		/// <summary>
		/// Exact-key lookup with no layer resolution; null when absent.
		/// </summary>
		internal Result GetResult(string identifier)
		{
			return table[identifier] as Result;
		}

		/// <summary>
		/// Throws before touching the table when read-only. A result equal to the stored one, by
		/// the stored result's Equals, is ignored, so re-setting the same value neither marks the
		/// object modified nor raises an event.
		/// </summary>
		internal void SetResult(Result result)
		{
			if (readOnly)
				throw new InvalidOperationException(filename + " results are read-only");

			Result existingResult = table[result.Identifier] as Result;
			if (existingResult == null || !table[result.Identifier].Equals(result))
			{
				table[result.Identifier] = result;
				modified = true;
				DoResultChanged(result.Identifier);
			}
		}

		#endregion

		#region Internal Save method

		/// <summary>
		/// The complete flag is recorded only when a write happens; with nothing modified the file
		/// and the stored flag stay unchanged.
		/// </summary>
		internal void Save(bool complete)
		{
			if (modified)
				SaveResults(complete);
		}

		#endregion

		#region Event ResultChanged (ResultChangedEventHandler)

		public event ResultChangedEventHandler ResultChanged;

		/// <summary>
		/// Called directly for single changes, or once from EndUpdate for a batch.
		/// </summary>
		protected virtual void OnResultChanged(ResultChangedEventArgs e)
		{
			if (ResultChanged != null)
				ResultChanged(this, e);
		}
			
		#endregion

		#region Event CurrencyChanged (EventHandler)

		public event EventHandler CurrencyChanged;

		protected virtual void OnCurrencyChanged(EventArgs e)
		{
			if (CurrencyChanged != null)
				CurrencyChanged(this, e);
		}
			
		#endregion

		#region Private load and save methods

		/// <summary>
		/// A missing file leaves the constructor values in place. The resolver is null, so external
		/// resources referenced by the XML are not fetched. A fresh guid and false flags are passed
		/// as fallbacks for header values. Items go straight into the table, bypassing SetResult,
		/// so loading raises no change events and ignores the read-only flag.
		/// </summary>
		private void LoadResults()
		{
			if (!File.Exists(filename))
				return;

			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(filename);
			XmlAccessor resultsAccessor = new XmlAccessor(doc.DocumentElement);

			resultsIdentifier = resultsAccessor.GetString("/results/identifier");
			ResultsCurrency = resultsAccessor.GetString("/results/currency");

			resultsComplete = resultsAccessor.GetBoolean("/results/complete", false);
			resultsGuid = resultsAccessor.GetString("/results/guid", System.Guid.NewGuid().ToString());
			resultsUploaded = resultsAccessor.GetBoolean("/results/uploaded", false);


			// Every child element of items is read as one result whatever its name; entries for
			// which Result.Load returns null are skipped, and a repeated identifier keeps the last
			// one read.
			XmlNodeList nodes = doc.DocumentElement.SelectNodes("/results/items/*");
			foreach (XmlNode node in nodes)
			{
				Result result = Result.Load(new XmlAccessor(node));
				if (result != null)
					table[result.Identifier] = result;
			}
		}

		/// <summary>
		/// Writes the items of all given objects under one items element, without the header
		/// elements ResultsToStream writes; entries from different objects with the same identifier
		/// are all written.
		/// </summary>
		public static void SaveTo(string filename, params TALBETRA.Controls.Results[] resultsArray)
		{
			XmlTextWriter textWriter = new XmlTextWriter(filename, System.Text.Encoding.UTF8);
			textWriter.Formatting = Formatting.Indented;
			textWriter.Indentation = 1;
			textWriter.IndentChar = '\t';
			textWriter.WriteStartDocument();
			textWriter.WriteStartElement("results");

			textWriter.WriteStartElement("items");
			foreach (TALBETRA.Controls.Results results in resultsArray)
			{
				foreach (Result result in results.table.Values)
				{
					result.Save(textWriter);
				}
			}
			textWriter.WriteEndElement();
			textWriter.WriteEndElement();
			textWriter.WriteEndDocument();
			textWriter.Flush();
			textWriter.Close();
		}

		/// <summary>
		/// FileMode.Create replaces any existing file. Modified is cleared only after the write, so
		/// if the write throws the object stays modified.
		/// </summary>
		private void SaveResults(bool complete)
		{
			resultsComplete = complete;

			using (FileStream s = new FileStream(filename, FileMode.Create))
			{
				ResultsToStream(s);
			}

			modified = false;
		}

		/// <summary>
		/// The writer is flushed but not closed, leaving the stream to the caller; the element
		/// names match the paths LoadResults reads.
		/// </summary>
		private void ResultsToStream(Stream s)
		{
			XmlTextWriter textWriter = new XmlTextWriter(s, System.Text.Encoding.UTF8);
			textWriter.Formatting = Formatting.Indented;
			textWriter.Indentation = 1;
			textWriter.IndentChar = '\t';
			textWriter.WriteStartDocument();
			textWriter.WriteStartElement("results");
			textWriter.WriteElementString("identifier", resultsIdentifier);
			textWriter.WriteElementString("currency", resultsCurrency);
			textWriter.WriteElementString("guid", resultsGuid);
			textWriter.WriteElementString("complete", resultsComplete ? "true" : "false");
			textWriter.WriteElementString("uploaded", resultsUploaded ? "true" : "false");

			textWriter.WriteStartElement("items");
			foreach (Result result in table.Values)
			{
				result.Save(textWriter);
			}
			textWriter.WriteEndElement();
			textWriter.WriteEndElement();
			textWriter.WriteEndDocument();
			textWriter.Flush();
		}

		/// <summary>
		/// Writing leaves the memory stream at its end, so it is rewound before loading; the
		/// document reflects the in-memory state whether or not it has been saved.
		/// </summary>
		public XmlDocument GetResultsXml()
		{
			
			XmlDocument doc = new XmlDocument();
			using(MemoryStream ms = new MemoryStream())
			{
				ResultsToStream(ms);

				ms.Seek(0, SeekOrigin.Begin);
				doc.Load(ms);
			}
			
			return doc;
		}

		#endregion

		#region Private get helper methods

		/// <summary>
		/// For identifier "A": if "A.Applies" is a false boolean the answer is null; otherwise
		/// "A.Override.Currency", "A.Currency", "A.Override", "A" and "A.Default" are tried in that
		/// order and the first found wins. Currency entries come back as new doubles converted to
		/// USD. The override and plain lookups take any entry regardless of type, so text stored
		/// under "A.Override" hides a boolean under "A", and GetBoolean then returns its default.
		/// </summary>
		private Result GetBestResult(string identifier)
		{
			Result result;
			result = GetResult(AppliesIdentifier(identifier));
			if (result != null && result is ResultBoolean && !((ResultBoolean)result).Value)
				return null;

			double dollars;

			result = GetResult(CurrencyIdentifier(OverrideIdentifier(identifier)));
			if (result != null && result is ResultCurrency)
			{
				ResultCurrency currencyResult = (ResultCurrency)result;
				dollars = GlobalContext.ApplicationManager.CurrencyManager.Convert(currencyResult.Value, currencyResult.Currency, "USD");
				return new ResultDouble(CurrencyIdentifier(OverrideIdentifier(identifier)), dollars);
			}

			result = GetResult(CurrencyIdentifier(identifier));
			if (result != null && result is ResultCurrency)
			{
				ResultCurrency currencyResult = (ResultCurrency)result;
				dollars = GlobalContext.ApplicationManager.CurrencyManager.Convert(currencyResult.Value, currencyResult.Currency, "USD");
				return new ResultDouble(CurrencyIdentifier(identifier), dollars);
			}

			result = GetResult(OverrideIdentifier(identifier));
			if (result == null)
			{
				result = GetResult(identifier);
				if (result == null)
				{
					result = GetResult(DefaultIdentifier(identifier));
				}
			}

			return result;
		}

		#endregion

		#region Private result events

		/// <summary>
		/// During a batch the identifier is only recorded; the event fires later from EndUpdate.
		/// </summary>
		private void DoResultChanged(string identifier)
		{
			if (batchResultChangedEvents)
			{
				batchResultChangedIdentifierTable[identifier] = identifier;
				return;
			}

			OnResultChanged(new ResultChangedEventArgs(identifier));
		}
		
		#endregion

	}

	#endregion

	#region ResultText class
	
	/// <summary>
	/// Text answer; the value constructor stores null as an empty string.
	/// </summary>
	public class ResultText : Result
	{

		string resultValue;

		public ResultText(string identifier)
			: base(identifier)
		{
		}

		public ResultText(string identifier, string resultValue)
			: this(identifier)
		{
			this.resultValue = StringUtility.NullToEmpty(resultValue);
		}

		public string Value
		{
			get { return resultValue; }
		}

		/// <summary>
		/// Reads the text straight from the accessor, without the NullToEmpty step the constructor
		/// applies.
		/// </summary>
		protected override void LoadResult(XmlAccessor xmlAccessor)
		{
			resultValue = xmlAccessor.GetString(VALUE);

		}

		protected override void SaveResult(XmlTextWriter xmlTextWriter)
		{
			xmlTextWriter.WriteElementString(TYPE, TYPE_TEXT);
			xmlTextWriter.WriteElementString(VALUE, resultValue);
		}
	}

	#endregion

	#region RichTextPainter class
	
	/// <summary>
	/// Paint draws either the plain text or the runs built by FormatText; changing Text drops the
	/// runs, so FormatText must run again before markup can be drawn.
	/// </summary>
	public class RichTextPainter
	{
		/// <summary>
		/// One piece of text in a single font style at an offset from the painter's bounds;
		/// FormatText grows a run word by word while it fits on its line.
		/// </summary>
		class Run
		{

			private string text = string.Empty;
			private FontStyle fontStyle;
			private int x;
			private int y;
			private int width;
			private int height;
			private int trailingSpaceWidth;

			public Run() { }

			public Run(string text, FontStyle fontStyle, int x, int y, int width, int height, int trailingSpaceWidth)
			{
				this.text = text;
				this.fontStyle = fontStyle;
				this.x = x;
				this.y = y;
				this.width = width;
				this.height = height;
				this.trailingSpaceWidth = trailingSpaceWidth;
			}

			public string Text
			{
				get { return text; }
				set { text = value; }
			}

			public FontStyle FontStyle
			{
				get { return fontStyle; }
				set { fontStyle = value; }
			}

			public Point Location
			{
				get { return new Point(x, y); }
				set
				{
					x = value.X;
					y = value.Y;
				}
			}

			public int X
			{
				get { return x; }
				set { x = value; }
			}

			public int Y
			{
				get { return y; }
				set { y = value; }
			}

			public Size Size 
			{
				get { return new Size(width, height); }
				set
				{
					width = value.Width;
					height = value.Height;
				}
			}

			public int Width
			{
				get { return width; }
				set { width = value; }
			}

			public int Height
			{
				get { return height; }
				set { height = value; }
			}

			/// <summary>
			/// True only for a one-character run, so longer text containing punctuation does not
			/// count.
			/// </summary>
			public bool IsPunctuation
			{
				get { return text != null && text.Length == 1 && char.IsPunctuation(text[0]); }
			}

			public bool IsWhitespace
			{
				get { return text != null && text.Length == 1 && char.IsWhiteSpace(text[0]); }
			}
		}

		#region RichTextPainter private fields
		
		private string text;
		private Rectangle textRectangle;
		private ArrayList runArrayList;
		private Rectangle bounds = Rectangle.Empty;

		#endregion
	
		#region RichTextPainter construction

		public RichTextPainter() { }
		
		#endregion
	
		#region RichTextPainter public properties

		/// <summary>
		/// Setting the same text keeps the formatted runs; any other text drops them so Paint falls
		/// back to plain drawing.
		/// </summary>
		public string Text
		{
			get { return text; }
			set
			{
				if (text != value)
				{
					text = value;
					runArrayList = null;
				}
			}
		}

		public Rectangle Bounds
		{
			get { return bounds; }
			set { bounds = value; }
		}

		#endregion

		#region RichTextPainter Layout method

		/// <summary>
		/// Formats the text for a box at (x, y) that is width wide and at most height high, and
		/// returns the height the wrapped text takes there, 0 for empty text. Paint then draws at
		/// that place with the same wrapping.
		/// </summary>
		public int Layout(Graphics graphics, Font font, int x, int y, int width, int height)
		{
			bounds = new Rectangle(x, y, width, height);
			return FormatText(graphics, font, width, height);
		}

		#endregion
	
		#region RichTextPainter Paint method

		/// <summary>
		/// Paints the text, using the font style of each formatted run when runs are present.
		/// </summary>
		/// <param name="graphics">
		/// Specifies the Graphics object to paint on.
		/// </param>
		public void Paint(Graphics graphics, Font font, Color color)
		{
			// The whole text is drawn at the bounds location in the size FormatText measured for
			// it.
			if (runArrayList == null)
			{
				using (SolidBrush brush = new SolidBrush(color))
				{
					graphics.DrawString(text, font, brush, new Rectangle(bounds.Location, textRectangle.Size), StringFormat.GenericTypographic);
				}
			}
			else
			{
				
				// Run offsets are relative to the bounds origin, so moving Bounds moves the text
				// without reformatting. Fonts for non-regular styles are created once per style
				// for this call and disposed at the end; the caller's font serves regular runs and
				// is not disposed here.
				SolidBrush brush = new SolidBrush(color);
				Hashtable fontHashtable = new Hashtable();
				int currentX = bounds.X;
				int currentY = bounds.Y;

				for (int i = 0; i < runArrayList.Count; i++)
				{
					RichTextPainter.Run run = runArrayList[i] as RichTextPainter.Run;
					
					FontStyle fontStyle = run.FontStyle;
					
					Font f;
					if (fontStyle == System.Drawing.FontStyle.Regular)
						f = font;
					else
					{

						f = fontHashtable[fontStyle] as Font;
						if (f == null)
						{
							f = new Font(font, fontStyle);
							fontHashtable[fontStyle] = f;
						}
					}
					
					graphics.DrawString(run.Text, f, brush, currentX + run.Location.X, currentY + run.Location.Y, StringFormat.GenericTypographic);

				}

				foreach (Font f in fontHashtable.Values)
				{
					f.Dispose();
				}
				
				brush.Dispose();
			}
		}
		
		#endregion

		#region RichTextPainter private properties
		/// <summary>
		/// Toggles on each '[' and stops at the first other character after an odd number of them,
		/// so "a[b]" counts as markup, "[[x" does not, and a single trailing '[' does.
		/// </summary>
		private bool ContainsMarkup
		{
			get
			{
				if (StringUtility.IsEmpty(text))
					return false;

				bool inTag = false;
				foreach (char c in text)
				{
					if (c == '[')
						inTag = !inTag;
					else if (inTag)
						break;
				}
				
				return inTag;
			}
		}
		#endregion

		#region RichTextPainter private formatting methods

		/// <summary>
		/// Lays out text within layoutWidth and maxHeight and returns the height used. Without
		/// markup it measures the whole string wrapped in one rectangle and stores that size for
		/// Paint. With markup, characters are gathered into a word until whitespace, punctuation,
		/// the last character or a pending style change. The word is then appended to the current
		/// run if it still fits, or starts a new run, wrapping to the next line when it would cross
		/// the width.
		/// </summary>
		private int FormatText(Graphics graphics, Font font, int layoutWidth, int maxHeight)
		{

			runArrayList = null;
			textRectangle = Rectangle.Empty;
			if (StringUtility.IsEmpty(text))
				return 0;

			if (ContainsMarkup == false)
			{
				// No Markup

				Rectangle layoutRectangle = new Rectangle(0, 0, layoutWidth, maxHeight);
				
				CharacterRange[] characterRanges = {
					new CharacterRange(0, text.Length)
				};

				StringFormat stringFormat = (StringFormat)StringFormat.GenericTypographic.Clone();
				stringFormat.SetMeasurableCharacterRanges(characterRanges);

				// Only the height of the measured bounds is kept; the width stays layoutWidth.
				Region[] textRegion = graphics.MeasureCharacterRanges(text, font, layoutRectangle, stringFormat);

				Rectangle textBounds = Rectangle.Ceiling(textRegion[0].GetBounds(graphics));
				textRegion[0].Dispose();
				stringFormat.Dispose();
				
				textRectangle = layoutRectangle;
				textRectangle.Height = textBounds.Height;
				// Bottom equals the measured height because the layout rectangle starts at y zero.
				return textRectangle.Bottom;
			}
			else
			{
				// Markup

				runArrayList = new ArrayList();

				// Every line advances by the base font's height, whatever styles appear on it.
				int lineHeight = font.Height;

				Hashtable fontHashtable = new Hashtable();
				FontStyle resultFontStyle;
				Font resultFont = font;

				RichTextPainter.Run currentLine = null;
				int currentX = 0;
				int currentY = 0;
				bool inTag = false;
				StringBuilder stringBuilder = new StringBuilder();
				StringBuilder markupStringBuilder = new StringBuilder();

				resultFontStyle = FontStyle.Regular;
				FontStyle currentFontStyle = FontStyle.Regular;

				// The loop stops once currentY reaches maxHeight, dropping the remaining text.
				for (int i = 0; currentY < maxHeight && i < text.Length; i++)
				{
					// A style set by a tag takes effect at the next character. Clearing
					// currentLine makes the next word start a new run in the new style.
					if (resultFontStyle != currentFontStyle)
					{
						resultFontStyle = currentFontStyle;

						if (currentLine != null && currentLine.FontStyle != resultFontStyle)
							currentLine = null;

						if (resultFontStyle == System.Drawing.FontStyle.Regular)
							resultFont = font;
						else
						{
							resultFont = fontHashtable[resultFontStyle] as Font;
							if (resultFont == null)
							{
								resultFont = new Font(font, resultFontStyle);
								fontHashtable[resultFontStyle] = resultFont;
							}
						}
					}

					char currentChar = text[i];

					// The RichTextPainter uses the syntax "[]" to mark up text. 
					// '[' signifies the start of markup.
					if (inTag == true && markupStringBuilder.Length == 1 && currentChar == '[')
					{
						// This is the 2nd time a '[' has been encountered in a row.
						// Clear and assume the 2nd character is the start of markup.
						markupStringBuilder.Length = 0;
						// With the '[' branch below, "[[b]" acts as "[b]": the second bracket
						// restarts the tag rather than escaping it.
						inTag = false;
					}

					// Tag characters are collected until ']' and never reach the drawn text; an
					// unfinished tag at the end of the text is dropped.
					if (inTag == true)
					{
						markupStringBuilder.Append(currentChar);

						if (currentChar != ']')
							continue;

						// Branching on a string constant (case-insensitive) is 
						// much faster if we intern the string in a switch.

						switch (string.IsInterned(markupStringBuilder.ToString().ToLower()))
						{
							// Tags match case-insensitively after ToLower. IsInterned returns null
							// for strings not in the intern pool, and any string other than these
							// tags matches no case, so an unknown tag such as "[x]" is silently
							// dropped.
							case "[br]":
								// With lineHeight 15, maxHeight 40 and currentY 15, 15 + 30
								// exceeds 40, so the break is skipped and text continues on the
								// current line; otherwise the next word starts a new run at the
								// left of the next line.
								if (currentY + (lineHeight * 2) > maxHeight)
									break;
								currentLine = null;
								currentX = 0;
								currentY += lineHeight;
								break;
							case "[b]":
								// Styles are flags, so tags combine: "[b][i]" gives bold italic,
								// and "[/b]" then clears only bold.
								currentFontStyle |= FontStyle.Bold;
								break;
							case "[/b]":
								currentFontStyle &= ~FontStyle.Bold;
								break;
							case "[i]":
								currentFontStyle |= FontStyle.Italic;
								break;
							case "[/i]":
								currentFontStyle &= ~FontStyle.Italic;
								break;
							case "[u]":
								currentFontStyle |= FontStyle.Underline;
								break;
							case "[/u]":
								currentFontStyle &= ~FontStyle.Underline;
								break;
						}

						markupStringBuilder.Length = 0;
						inTag = false;
					}
					else
					{
						if (currentChar == '[')
						{
							// This is a markup start character. Assume next character is markup command.
							inTag = !inTag;
							markupStringBuilder.Append(currentChar);
							// A word right before the tag ends here and is placed below, before
							// the tag can move to the next line.
							if (stringBuilder.Length == 0)
								continue;
						}
						else
						{
							// Ignore white space at beginning of line
							if (currentX == 0 && stringBuilder.Length == 0 && char.IsWhiteSpace(currentChar))
								continue;
							stringBuilder.Append(currentChar);
						}
					}

					// In "a[b]c", "a" is placed at the '[' that starts "[b]", in the regular font;
					// "c" is placed as a bold run because it is the last character.
					if (stringBuilder.Length != 0)
					{
						if (i == text.Length - 1)
						{
							// End of the text
						}
						else if (currentFontStyle != resultFontStyle)
						{
							// Font change
						}
						else if (char.IsWhiteSpace(currentChar))
						{
							// Don't break up word with blank
						}
						else if (char.IsPunctuation(currentChar))
						{
							// Don't break up word with punctuation
						}
						else
						{
							// No break;
							continue;
						}

						// The joined text is measured so the width covers the whole run including
						// spaces between words; if it would pass layoutWidth the run is closed and
						// the word takes the new-run path below.
						if (currentLine != null)
						{
							string resultString = currentLine.Text + stringBuilder.ToString();

							int stringWidth;
							int trailingSpaceWidth;

							MeasureStringWidth(graphics, resultFont, resultString, out stringWidth, out trailingSpaceWidth);

							if (currentLine.X + stringWidth > layoutWidth)
							{
								currentLine = null;
							}
							else
							{
								currentLine.Text = resultString;
								currentLine.Width = stringWidth;
								stringBuilder.Length = 0;
								// The next word starts after the visible width plus trailing
								// spaces: a run at x 10 measuring 50 with a trailing space of 4
								// leaves currentX at 64.
								currentX = currentLine.X + stringWidth + trailingSpaceWidth;
								continue;
							}
						}

						{
							string resultString = stringBuilder.ToString();

							int stringWidth;
							int trailingSpaceWidth;

							MeasureStringWidth(graphics, resultFont, resultString, out stringWidth, out trailingSpaceWidth);


							// A word wraps only when something is already on the line; a word
							// wider than the layout at the line start is placed anyway and extends
							// past it.
							if (currentX != 0 && currentX + stringWidth >= layoutWidth)
							{
								// Add a vertical space to force a new line

								if (currentY + lineHeight > maxHeight)
									break;

								// The break above leaves the whole loop, so no further text is
								// laid out once a wrapped line would not fit.
								currentX = 0;
								currentY += lineHeight;

								if (resultString.StartsWith(" "))
								{
									// Leading spaces are dropped at the start of a wrapped line
									// and the word is measured again so its width matches what is
									// drawn.
									resultString = resultString.TrimStart(new char[]{' '});
									MeasureStringWidth(graphics, resultFont, resultString, out stringWidth, out trailingSpaceWidth);
								}
							}

							RichTextPainter.Run line = new RichTextPainter.Run(resultString, resultFontStyle, currentX, currentY, stringWidth, lineHeight, trailingSpaceWidth);
							currentX += stringWidth + trailingSpaceWidth;
							runArrayList.Add(line);
							currentLine = line;
						}
						
						stringBuilder.Length = 0;
					}
				}

				foreach (Font f in fontHashtable.Values)
				{
					f.Dispose();
				}

				// Height used is the top of the last line plus one line height.
				return currentY + lineHeight;
				
			}
		}

		/// <summary>
		/// For "hello " the width is that of "hello", and the trailing width is the difference when
		/// trailing spaces are included, here one space.
		/// </summary>
		private void MeasureStringWidth(Graphics graphics, Font font, string value, out int width, out int trailingSpaceWidth)
		{
			width = MeasureStringWidth(graphics, font, value, false);
			trailingSpaceWidth = MeasureStringWidth(graphics, font, value, true) - width;
		}

		/// <summary>
		/// Measures in a fixed 1000 by 1000 layout and returns the right edge of the range
		/// truncated to int; null or empty text gives 0.
		/// </summary>
		private int MeasureStringWidth(Graphics graphics, Font font, string value, bool measureTrailingSpaces)
		{
			if (value == null || value.Length == 0)
				return 0;

			StringFormat stringFormat = (StringFormat)StringFormat.GenericTypographic.Clone();
			if (measureTrailingSpaces)
			{
				stringFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
			}

			RectangleF layoutRectangleF = new RectangleF(0, 0, 1000, 1000);
			
			CharacterRange[] characterRanges = {
				new CharacterRange(0, value.Length)
			};

			Region[] textRegion = new Region[1];

			stringFormat.SetMeasurableCharacterRanges(characterRanges);
			textRegion = graphics.MeasureCharacterRanges(value, font, layoutRectangleF, stringFormat);

			layoutRectangleF = textRegion[0].GetBounds(graphics);
			textRegion[0].Dispose();
			stringFormat.Dispose();
			return (int)layoutRectangleF.Right;
		}
		#endregion

	}

	#endregion

	#region ReportGenerateEventArgs class

	/// <summary>
	/// Carries a report type and optional survey parameters; the single-argument constructor leaves
	/// the parameters null.
	/// </summary>
	public class ReportGenerateEventArgs : EventArgs 
	{
		public string					reportType;
		public object					surveyParameters;
		
		public ReportGenerateEventArgs(string reportType)
		{
			this.reportType = reportType;
			surveyParameters = null;
		}

		public ReportGenerateEventArgs(string reportType, object surveyParameters)
		{
			this.reportType = reportType;
			this.surveyParameters = surveyParameters;
		}

	} // public class ReportGenerateEventArgs

	#endregion // ReportGenerateEventArgs

	#region ReportControlCreationEventArgs class
	
	/// <summary>
	/// Carries the SurveyItemReport for which a report control is being created.
	/// </summary>
	public class ReportControlCreationEventArgs : EventArgs 
	{
		public SurveyItemReport										surveyItemReport;
		
		public ReportControlCreationEventArgs(SurveyItemReport surveyItemReport)
		{
			this.surveyItemReport = surveyItemReport;
		}

	} // public class ReportControlCreationEventArgs

	#endregion // ReportControlCreationEventArgs

}
