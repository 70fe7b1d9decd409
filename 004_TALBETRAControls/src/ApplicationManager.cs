/*
 * Central application object. The constructor loads the application definition XML from the file a
 * subclass names, reads the version numbers, restores the user's culture from the user registry
 * and builds a currency manager from the exchange-rate file. User settings are stored as strings
 * in GlobalContext.ApplicationUserRegistry through small get/set helpers. Run hooks the lazily
 * created console form and enters the Windows Forms message loop, and the form's first activation
 * triggers the optional update check through the overridable PerformCommand.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections;
using System.Drawing;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for ApplicationManager.
	/// </summary>
	public class ApplicationManager
	{
		private const string REG_KEY_FIRST_RUN = "FirstRun";
		
		public event EventHandler CurrentCultureChanged;

		private XmlAccessor						xmlAccessor;						// XmlAccessor for application xml file
		private int								applicationVersion;					// Application version
		private int								resourcesVersion;					// Resources version
		private string							currentCulture;
		/// <summary>
		/// Maps lowercase file names to loaded bitmaps. Entries are only ever added, so each image
		/// stays loaded for the manager's lifetime.
		/// </summary>
		private Hashtable						imageCache = new Hashtable();		// Cache for images already loaded
		private XmlDocument						xmlDocument = new XmlDocument();	// Document containing information
		private CurrencyManager					currencyManager;
		private ConsoleForm						consoleForm;

		#region Constructors, Destructors, Operators

		/// <summary>
		/// Order matters: the definition must be loaded before the accessor and version reads, and
		/// the culture is resolved before the currency manager is built. ApplicationDefinitionFile
		/// and ExchangeRateFile are virtual, so a subclass's overrides supply both paths.
		/// </summary>
		public ApplicationManager()
		{
			xmlDocument = new XmlDocument();
			xmlDocument.Load(this.ApplicationDefinitionFile);

			// Create XmlAccessor
			xmlAccessor = new XmlAccessor(xmlDocument.SelectSingleNode("/application"));

			// Get application version information
			this.applicationVersion = xmlAccessor.GetInt32("applicationversion");
			// Get resources version information
			this.resourcesVersion = xmlAccessor.GetInt32("resourcesversion");

			// Load culture from registry
			object language = GlobalContext.ApplicationUserRegistry.GetValue("Language");
			// A stored string is taken as-is and raises no CurrentCultureChanged. A missing value,
			// or one of another type, falls back to the default.
			if ( (language != null) && (language is string) )
			{
				currentCulture = language as string;
			}
			else
			{
				// Goes through the property because currentCulture is still null here. As a result
				// the default is written back to the registry and CurrentCultureChanged fires.
				this.CurrentCulture	= this.DefaultCulture;
			}

			// Create currency manager
			this.currencyManager = new CurrencyManager(this.ExchangeRateFile);
		}

		public int ApplicationVersion
		{
			get
			{
				return this.applicationVersion;
			}
		}

		public int ResourcesVersion
		{
			get
			{
				return this.resourcesVersion;
			}
		}

		public virtual Icon Icon
		{
			get
			{
				return null;
			}
		}

		public string DefaultCulture
		{
			get
			{
				return "en";
			}
		}
		#endregion


		#region Properties
		/// <summary>
		/// Returns the registry value only when it is a string. A missing value or a value of
		/// another type yields an empty string, never null.
		/// </summary>
		private string GetRegistryString(string key)
		{
			object obj = GlobalContext.ApplicationUserRegistry.GetValue(key);
			if ((obj!=null) && (obj is string))
			{
				return obj as string;
			}
			return string.Empty;
		}

		private void SetRegistryString(string key, string val)
		{
			GlobalContext.ApplicationUserRegistry.SetValue(key, val);
		}
		/// <summary>
		/// Parses the stored text with bool.Parse, so "True" gives true. An empty or unparsable
		/// value throws inside and is reported as false, which means unset flags read as false.
		/// </summary>
		private bool GetRegistryBool(string key)
		{
			string strValue = GetRegistryString(key);
			try
			{
				return bool.Parse(strValue);
			}
			catch(Exception)
			{
				return false;
			}
		}

		private void SetRegistryBool(string key, bool val)
		{
			SetRegistryString(key, val.ToString());
		}

		private static readonly string PARTNER_ID = "prt794468";
	
		public string PartnerID
		{
			get
			{
				return GetRegistryString("PromoCode");
			}

			set
			{
				this.SetRegistryString("PromoCode", value);
			}
		}

		public bool AutoCheckForUpdates
		{
			get
			{
				return this.GetRegistryBool("AutoCheckForUpdates");
			}

			set
			{
				this.SetRegistryBool("AutoCheckForUpdates", value);
			}
		}

		public bool FirstRun
		{
			get
			{
				return this.GetRegistryBool(REG_KEY_FIRST_RUN);
			}

			set
			{
				this.SetRegistryBool(REG_KEY_FIRST_RUN, value);
			}
		}

		public bool IsPartner
		{
			get
			{
				// Only the stored value is lowercased, so the user's entry matches the lowercase
				// constant in any case. An unset code reads as an empty string and gives false.
				return (this.PartnerID.ToLower() == PARTNER_ID);
			}
		}

		public string CurrentCulture
		{
			get
			{
				return currentCulture;
			}

			set
			{
				// Setting the same value again does nothing: no registry write and no event. A
				// real change is saved under Language before listeners are notified.
				if (currentCulture != value)
				{
					currentCulture = value;
					GlobalContext.ApplicationUserRegistry.SetValue("Language", value);

					// Fire event
					this.OnCurrentCultureChanged(EventArgs.Empty);
				}
			}
		}

		public XmlAccessor ApplicationDefinition
		{
			get
			{
				return this.xmlAccessor;
			}

			set
			{
				this.xmlAccessor = value;
			}
		}

		public ConsoleForm ConsoleForm
		{
			get
			{
				// Created on first access. ConsoleForm's constructor reads
				// GlobalContext.ApplicationManager, so that global must already return a usable
				// manager when this getter first runs.
				if (this.consoleForm == null)
				{
					this.consoleForm = new ConsoleForm();
				}

				return this.consoleForm;
			}
		}

		public CurrencyManager CurrencyManager
		{
			get
			{
				return this.currencyManager;
			}
		}
		#endregion

		#region Public functions
		/// <summary>
		/// The handlers must be attached before Application.Run shows the form, or Load and the
		/// first Activated would be missed. Run blocks until the console form closes.
		/// </summary>
		public void Run()
		{
			this.ConsoleForm.Load += new System.EventHandler(ConsoleForm_Load);

			// Handle first activation of the console
			this.ConsoleForm.Activated += new EventHandler(ConsoleForm_Activated);

			// Show the main form
			System.Windows.Forms.Application.Run(this.ConsoleForm);
		}

		/// <summary>
		/// The base handles no commands and returns false. Subclasses override it to carry out
		/// commands such as the update check requested on activation.
		/// </summary>
		public virtual bool PerformCommand(string commandIdentifier, params object[] arguments)
		{
			return false;
		}

		public System.Drawing.Bitmap GetBitmapResource(string filename)
		{
			// The cache key ignores case while the disk lookup uses the name as given. For
			// example, Logo.png and logo.png share one entry after the first load.
			string lowerFilename = filename.ToLower();
			Bitmap image = (Bitmap)this.imageCache[lowerFilename];
			if (image == null)
			{
				string imageFile = Path.Combine(GlobalContext.ImagesDirectory, filename);

				if (File.Exists(imageFile) == true)
				{
					image = new Bitmap(imageFile);
					if (image != null)
					{
						this.imageCache[lowerFilename] = image;
					}
				}
				else
				{
					// A missing file is not cached, so every later call checks the disk again and
					// returns null.
					return null;
				}
			}
			return image;
		}
		
		/// <summary>
		/// Returns an international string (a string for the current culture).
		/// </summary>
		public InternationalString GetInternationalString(string id)
		{
			// The id is inserted verbatim between single quotes in the XPath predicate. For
			// example, id ok selects /application/strings/string[@id='ok'].
			string strPath = string.Format("/application/strings/string[@id='{0}']", id);
			return this.ApplicationDefinition.GetInternationalString(strPath);
		}

		public string GetString(string id)
		{
			string strPath = string.Format("/application/strings/string[@id='{0}']", id);
			return this.ApplicationDefinition.GetString(strPath);
		}
		#endregion

		#region Protected properties
		/// <summary>
		/// The base returns null. A subclass must override this with the definition file path,
		/// because the constructor loads that file.
		/// </summary>
		protected virtual string ApplicationDefinitionFile
		{
			get
			{
				return null;
			}
		}

		protected virtual string ExchangeRateFile
		{
			get
			{
				return null;
			}
		}
		#endregion

		#region Protected methods

		protected virtual void Initialize()
		{
		}

		/// <summary>
		/// Raises CurrentCultureChanged with this manager as the sender, but only when a handler is
		/// attached.
		/// </summary>
		protected virtual void OnCurrentCultureChanged(EventArgs e)
		{
			if (this.CurrentCultureChanged != null)
			{
				this.CurrentCultureChanged(this, e);
			}
		}
		#endregion

		#region Event handlers
		private void ConsoleForm_Load(object sender, EventArgs e)
		{
			// Initialize application
			this.Initialize();
		}

		/// <summary>
		/// Runs on the first activation only, because the handler detaches itself and later
		/// activations skip the update check. Removing a newly created delegate works because
		/// delegates for the same method and target compare equal. Focus returns to the console
		/// after any command.
		/// </summary>
		private void ConsoleForm_Activated(object sender, EventArgs e)
		{
			if (this.AutoCheckForUpdates == true)
			{
				this.PerformCommand("CheckForUpdates");
			}

			// Remove event handler
			this.ConsoleForm.Activated -= new EventHandler(ConsoleForm_Activated);

			this.ConsoleForm.Focus();
		}
		#endregion
	}
}
