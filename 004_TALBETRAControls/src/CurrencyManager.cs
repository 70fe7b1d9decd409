/*
 * Loads exchange rates from an XML file once, at construction, into a table keyed by currency
 * code. Conversions and symbol lookups are then answered from that table. An amount is converted
 * by multiplying it by the source entry's FCtoUS and then by the destination entry's UStoFC. Codes
 * are trimmed and lower-cased both when stored and when looked up, and an unknown code raises
 * InvalidOperationException.
 */
using System;
using System.Collections;
using System.Xml;
using System.Text;
using System.Windows.Forms;

using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for CurrencyManager.
	/// </summary>
	public class CurrencyManager
	{
		string exchangeRateFilename;
		/// <summary>
		/// Keys are normalized codes; a code that appears twice in the file keeps its last entry.
		/// </summary>
		Hashtable currencyTable = new Hashtable();

		public CurrencyManager(string exchangeRateFilename)
		{
			this.exchangeRateFilename = exchangeRateFilename;
			Load();
		}

		public string DefaultCurrency
		{
			get
			{
				return "USD";
			}
		}

		/// <summary>
		/// Example: 10 in a source whose FCtoUS is 0.5 gives 5, and a destination UStoFC of 2 turns
		/// that into 10.
		/// </summary>
		public double Convert(double amount, string sourceCurrency, string destinationCurrency)
		{
			string sourceCode = Normalize(sourceCurrency);
			string destinationCode = Normalize(destinationCurrency);

			// Matching codes return the value as is, even when neither code has an entry.
			if (sourceCode == destinationCode)
				return amount;

			CurrencyEntry sourceEntry = (CurrencyEntry)currencyTable[sourceCode];
			if (sourceEntry == null)
				throw new InvalidOperationException("Unable to locate a currency entry for " + sourceCurrency);

			CurrencyEntry destinationEntry = (CurrencyEntry)currencyTable[destinationCode];
			if (destinationEntry == null)
				throw new InvalidOperationException("Unable to locate a currency entry for " + destinationCurrency);

			return sourceEntry.FCtoUS * amount * destinationEntry.UStoFC;
		}

		class CurrencyEntry
		{
			string currency;
			string symbol;
			string description;
			double fctous;
			double ustofc;
			public CurrencyEntry(XmlNode xmlNode)
			{

				XmlAccessor entryAccessor = new XmlAccessor(xmlNode);

				currency = entryAccessor.GetString("currency");
				symbol = entryAccessor.GetString("symbol");
				description = entryAccessor.GetString("description");
				fctous = entryAccessor.GetDouble("FCtoUS");
				ustofc = entryAccessor.GetDouble("UStoFC");
			}

			public string Currency 
			{ 
				get 
				{
					return currency;
				}
			}

			public string Symbol
			{
				get
				{
					if (!StringUtility.IsEmpty(symbol))
						return symbol;

					// A blank symbol in the file is shown as an asterisk.
					return "*";
				}
			}

			public string Description
			{
				get
				{
					return description;
				}
			}

			public double FCtoUS
			{
				get
				{
					return fctous;
				}
			}

			public double UStoFC
			{
				get
				{
					return ustofc;
				}
			}
		}

		public string Symbol(string currency)
		{
			string code = Normalize(currency);
			CurrencyEntry entry = (CurrencyEntry)currencyTable[code];
			if (entry == null)
				throw new InvalidOperationException("Unable to locate a currency entry for " + currency);

			return entry.Symbol;
		}
		
		void Load()
		{
			XmlDocument exchangeRateDocument = new XmlDocument();
			// With no resolver, the document does not fetch external resources such as a DTD while
			// loading.
			exchangeRateDocument.XmlResolver = null;

			exchangeRateDocument.Load(exchangeRateFilename);
			
			// Each child element of the exchangerates root becomes one entry, whatever its element
			// name.
			XmlNodeList currencyNodes = exchangeRateDocument.DocumentElement.SelectNodes("/exchangerates/*");

			foreach (XmlNode currencyNode in currencyNodes)
			{
				CurrencyEntry entry = new CurrencyEntry(currencyNode);
				currencyTable[Normalize(entry.Currency)] = entry;
			}
		}

		string Normalize(string value)
		{
			return value.Trim().ToLower();
		}

    } //class

} //namespace
