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
		public double Convert(double val, string sourceCurrency, string destinationCurrency)
		{
			string sc = Normalize(sourceCurrency);
			string dc = Normalize(destinationCurrency);

			// Matching codes return the value as is, even when neither code has an entry.
			if (sc == dc)
				return val;

			CurrencyEntry srcce = (CurrencyEntry)currencyTable[sc];
			if (srcce == null)
				throw new InvalidOperationException("Unable to locate a currency entry for " + sourceCurrency);

			CurrencyEntry dstce = (CurrencyEntry)currencyTable[dc];
			if (dstce == null)
				throw new InvalidOperationException("Unable to locate a currency entry for " + destinationCurrency);

			double ret = srcce.FCtoUS * val * dstce.UStoFC;
			return ret;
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

				XmlAccessor xa = new XmlAccessor(xmlNode);

				currency = xa.GetString("currency");
				symbol = xa.GetString("symbol");
				description = xa.GetString("description");
				fctous = xa.GetDouble("FCtoUS");
				ustofc = xa.GetDouble("UStoFC");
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
			string nc = Normalize(currency);
			CurrencyEntry srcce = (CurrencyEntry)currencyTable[nc];
			if (srcce == null)
				throw new InvalidOperationException("Unable to locate a currency entry for " + currency);

			return srcce.Symbol;
		}
		
		void Load()
		{
			XmlDocument xd = new XmlDocument();
			// With no resolver, the document does not fetch external resources such as a DTD while
			// loading.
			xd.XmlResolver = null;

			xd.Load(exchangeRateFilename);
			
			// Each child element of the exchangerates root becomes one entry, whatever its element
			// name.
			XmlNodeList addressNodes = xd.DocumentElement.SelectNodes("/exchangerates/*");

			foreach (XmlNode addressNode in addressNodes)
			{
				CurrencyEntry ce = new CurrencyEntry(addressNode);
				currencyTable[Normalize(ce.Currency)] = ce;
			}
		}

		string Normalize(string value)
		{
			return value.Trim().ToLower();
		}

    } //class

} //namespace
