/*
 * The registration and update web service as the program calls it: the generated client
 * TelvotraWS, pointed at the address in the program's setting TelvotraWebserviceUrl (appSettings
 * of GALBETEC.exe.config) when one is set, else at the address the client was generated with.
 */
using System;
using System.Configuration;

using TALBETRA.Utility;

namespace GALBETEC
{
	/// <summary>
	/// Summary description for TelvotraWebservice.
	/// </summary>
	public class TelvotraWebservice : GALBETEC.com.dorvotec.www.TelvotraWS
	{
		public const string URL_SETTING = "TelvotraWebserviceUrl";

		public TelvotraWebservice()
		{
			string url = ConfigurationManager.AppSettings[URL_SETTING];

			if (!StringUtility.IsEmpty(url))
				this.Url = url;
		}
	}
}
