/*
 * Holds one Font per culture name. Converting to Font picks the current culture's font, then the
 * default culture's, then a new 8.25-point Verdana, so the result is never null.
 */
using System;
using System.Drawing;
using System.Collections;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for InternationalFont.
	/// </summary>
	public class InternationalFont
	{
		Hashtable valueTable = new Hashtable();

		public InternationalFont()
		{
		}

		public Font this[string cultureName]
		{
			set
			{
				valueTable[cultureName] = value;
			}

			get
			{
				// An unknown culture returns null, which the conversion treats as missing.
				if (valueTable.Contains(cultureName))
					return (Font)valueTable[cultureName];

				return null;
			}
		}
		
		public Font Font
		{
			get
			{
				return this;
			}
		}

		public static implicit operator Font(InternationalFont internationalFont)
		{
			Font value = internationalFont[GlobalContext.ApplicationManager.CurrentCulture];
			if (value == null)
			{
				value = internationalFont[GlobalContext.ApplicationManager.DefaultCulture];
				if (value == null)
					value = new Font("Verdana", 8.25f);
			}
			
			return value;
		}
    }
}
