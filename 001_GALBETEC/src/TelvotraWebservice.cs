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

		/// <summary>
		/// The setting, read before the first client is made: making a client sets up the web
		/// configuration, after which Mono finds the program's settings only through an entry
		/// assembly, which a test host's domain does not have.
		/// </summary>
		private static readonly string configuredUrl;

		static TelvotraWebservice()
		{
			configuredUrl = ConfigurationManager.AppSettings[URL_SETTING];
		}

		public TelvotraWebservice()
		{
			if (!StringUtility.IsEmpty(configuredUrl))
				this.Url = configuredUrl;
		}
	}
}
