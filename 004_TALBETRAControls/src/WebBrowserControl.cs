/*
 * Hosts the ActiveX web browser inside a user control and exposes navigation, printing, the
 * current HTML document and a completion event. The browser is created in code in the constructor,
 * which opens about:blank at once. Each DocumentComplete stores the page title and raises
 * OpenComplete. The control also implements the MSHTML document host UI interface with mostly
 * empty methods, and its host info asks for dialog behaviour and no 3D border.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using SHDocVw;
using TALBETRA.Utility;
using MsHtmHstInterop;
using mshtml;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for WebBrowserControl.
	/// </summary>
	public class WebBrowserControl : System.Windows.Forms.UserControl, MsHtmHstInterop.IDocHostUIHandler
	{
		/// <summary>
		/// Bit flags of the document host UI flag set that are combined with OR; only DIALOG and
		/// NO3DBORDER are set, in GetHostInfo.
		/// </summary>
		private const uint				DOCHOSTUIFLAG_DIALOG							= 0x00000001;
		private const uint				DOCHOSTUIFLAG_DISABLE_HELP_MENU					= 0x00000002;
		private const uint				DOCHOSTUIFLAG_NO3DBORDER						= 0x00000004;
		private const uint				DOCHOSTUIFLAG_SCROLL_NO							= 0x00000008;
		private const uint				DOCHOSTUIFLAG_DISABLE_SCRIPT_INACTIVE			= 0x00000010;
		private const uint				DOCHOSTUIFLAG_OPENNEWWIN						= 0x00000020;
		private const uint				DOCHOSTUIFLAG_DISABLE_OFFSCREEN					= 0x00000040;
		private const uint				DOCHOSTUIFLAG_FLAT_SCROLLBAR					= 0x00000080;
		private const uint				DOCHOSTUIFLAG_DIV_BLOCKDEFAULT					= 0x00000100;
		private const uint				DOCHOSTUIFLAG_ACTIVATE_CLIENTHIT_ONLY			= 0x00000200;
		private const uint				DOCHOSTUIFLAG_OVERRIDEBEHAVIORFACTORY			= 0x00000400;
		private const uint				DOCHOSTUIFLAG_CODEPAGELINKEDFONTS				= 0x00000800;
		private const uint				DOCHOSTUIFLAG_URL_ENCODING_DISABLE_UTF8			= 0x00001000;
		private const uint				DOCHOSTUIFLAG_URL_ENCODING_ENABLE_UTF8			= 0x00002000;
		private const uint				DOCHOSTUIFLAG_ENABLE_FORMS_AUTOCOMPLETE			= 0x00004000;
		private const uint				DOCHOSTUIFLAG_ENABLE_INPLACE_NAVIGATION			= 0x00010000;
		private const uint				DOCHOSTUIFLAG_IME_ENABLE_RECONVERSION			= 0x00020000;
		private const uint				DOCHOSTUIFLAG_THEME								= 0x00040000;
		private const uint				DOCHOSTUIFLAG_NOTHEME							= 0x00080000;
		private const uint				DOCHOSTUIFLAG_NOPICS							= 0x00100000;
		private const uint				DOCHOSTUIFLAG_NO3DOUTERBORDER					= 0x00200000;
		private const uint				DOCHOSTUIFLAG_DELEGATESIDOFDISPATCH				= 0x00400000;


		private AxSHDocVw.AxWebBrowser	axWebBrowser;
		/// <summary>
		/// Title of the last loaded document; null until the first DocumentComplete, and left
		/// unchanged if that document's title cannot be read.
		/// </summary>
		private string					_title;

		public string DocumentTitle { get { return _title; } }
		public string LocationUrl { get { return axWebBrowser.LocationURL; } }

		public event EventHandler OpenComplete;
		private System.ComponentModel.Container components = null;

		public WebBrowserControl()
		{
			using (new LayoutSuspender(this, false))
			{
				InitializeComponent();

				// Any exception while creating or navigating the browser is swallowed, so the
				// control still constructs; axWebBrowser may then be missing or not navigated.
				try
				{
					axWebBrowser = new AxSHDocVw.AxWebBrowser();
					((System.ComponentModel.ISupportInitialize)(axWebBrowser)).BeginInit();
					axWebBrowser.Enabled = true;
					axWebBrowser.Location = new System.Drawing.Point(0, 0);
					axWebBrowser.Size = new System.Drawing.Size(150, 150);
					axWebBrowser.TabIndex = 0;
					axWebBrowser.DocumentComplete += new AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEventHandler(this.axWebBrowser_DocumentComplete);
					this.Controls.Add(axWebBrowser);
					((System.ComponentModel.ISupportInitialize)(axWebBrowser)).EndInit();
					// Navigating at once gives the browser a document and fires the first
					// DocumentComplete, so OpenComplete is raised once even before the caller
					// opens a page.
					Open("about:blank");
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WebBrowserControl));
			this.SuspendLayout();
			this.BackColor = System.Drawing.Color.White;
			this.Name = "WebBrowserControl";
			this.ResumeLayout(false);
		}
		#endregion

		// public methods
		public void Open(string url)
		{
			object					URL					= url;
			// Navigate2 takes every argument by reference as object; null for flags, target frame,
			// post data and headers means a plain navigation in this window.
			object					empty				= null;

			axWebBrowser.Navigate2(
				ref URL,
				ref empty,
				ref empty,
				ref empty,
				ref empty	);
		}

		public void Print()
		{
			object					emptyIn				= null;
			object					emptyOut			= null;
			// PROMPTUSER shows the print dialog before printing; both in and out arguments are
			// unused here and so are null.
			axWebBrowser.ExecWB(
				SHDocVw.OLECMDID.OLECMDID_PRINT,
				SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_PROMPTUSER,
				ref emptyIn,
				ref emptyOut);
		}

		public mshtml.IHTMLDocument GetDocument()
		{
			// Returns null when the loaded content is not an HTML document, for example a plug-in
			// viewer.
			return axWebBrowser.Document as mshtml.IHTMLDocument;
		}


		protected virtual void OnOpenComplete(EventArgs e)
		{
			// Checks for subscribers first, since raising an event with no handlers would throw.
			if (OpenComplete != null)
				OpenComplete(this, e);
		}

		// overrides
		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout (e);
			// Keeps the browser filling the whole client area on every layout pass.
			axWebBrowser.Bounds = ClientRectangle;
		}

		// IDocHostUIHandler
		public void EnableModeless(int fEnable)
		{
		}

		public void GetOptionKeyPath(out string pchKey, uint dw)
		{
			// A null key path leaves the browser on its default registry settings.
			pchKey = null;
		}

		public void TranslateAccelerator(ref MsHtmHstInterop.tagMSG lpmsg, ref Guid pguidCmdGroup, uint nCmdID)
		{
			// incoming accelerators here, but we are totally ignoring
		}

		public void FilterDataObject(MsHtmHstInterop.IDataObject pDO, out MsHtmHstInterop.IDataObject ppDORet)
		{
			// didn't modify whatever was passed in
			ppDORet = null;
		}

		public void OnFrameWindowActivate(int fActivate)
		{
		}

		public void UpdateUI()
		{
		}

		public void ShowContextMenu(uint dwID, ref MsHtmHstInterop.tagPOINT ppt, object pcmdtReserved, object pdispReserved)
		{
			// show context menu; since this is contingent
			// on menu extensions registered with shell handlers, we aren't showing a context menu
		}

		public void TranslateUrl(uint dwTranslate, ref ushort pchURLIn, System.IntPtr ppchURLOut)
		{
			// In the case we handled the url, we might want it translated
			// before it is sent to moniker for navigation
		}

		public void ShowUI(uint dwID, MsHtmHstInterop.IOleInPlaceActiveObject pActiveObject, MsHtmHstInterop.IOleCommandTarget pCommandTarget, MsHtmHstInterop.IOleInPlaceFrame pFrame, MsHtmHstInterop.IOleInPlaceUIWindow pDoc)
		{
		}

		public void GetExternal(out object ppDispatch)
		{
			// A null dispatch means page script gets no host object through window.external.
			ppDispatch = null;
		}

		public void ResizeBorder(ref MsHtmHstInterop.tagRECT prcBorder, MsHtmHstInterop.IOleInPlaceUIWindow pUIWindow, int fRameWindow)
		{
		}

		public void GetDropTarget(MsHtmHstInterop.IDropTarget pDropTarget, out MsHtmHstInterop.IDropTarget ppDropTarget)
		{
			// A null result keeps the browser's own drop target.
			ppDropTarget = null;
		}

		public void GetHostInfo(ref MsHtmHstInterop._DOCHOSTUIINFO pInfo)
		{
			// Replaces dwFlags entirely with the dialog and no-3D-border flags and leaves the
			// other fields of the structure untouched.
			pInfo.dwFlags = DOCHOSTUIFLAG_DIALOG | DOCHOSTUIFLAG_NO3DBORDER;
		}

		public void HideUI()
		{
		}

		public void OnDocWindowActivate(int fActivate)
		{
		}

		private void axWebBrowser_DocumentComplete(object sender, AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEvent e)
		{
			// DocumentComplete fires for each frame as well as the top page, so OpenComplete can
			// be raised more than once per Open.
			try
			{
				mshtml.IHTMLDocument2				document	= (mshtml.IHTMLDocument2)axWebBrowser.Document;
				_title									= document.title;
			}
			catch {}			// just in case the control is not a document (such as when image pdf viewer installed)
			// Raised even when reading the title failed, so listeners are notified for content
			// that is not HTML too.
			OnOpenComplete(EventArgs.Empty);
		}
	}
}
