using System.Windows.Forms;
using System.ComponentModel;
using TALBETRA.Controls;
using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for DoubleBufferedControl.
	/// </summary>
	public class DoubleBufferedControl : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.Container components = null;

		public DoubleBufferedControl()
		{
			using (new LayoutSuspender(this,false))
			{
				InitializeComponent();

				if (DoubleBuffered == true)
				{
					// Optimize Graphics
					// This alone reduces flicker
					SetStyle(ControlStyles.DoubleBuffer, true);
					// Control paints itself
					SetStyle(ControlStyles.UserPaint, true);
					// All painting done in WM_PAINT
					SetStyle(ControlStyles.AllPaintingInWmPaint, true);
					// Redraw when resized
					SetStyle(ControlStyles.ResizeRedraw, true);
				}
			}
		}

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

		
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
		protected virtual bool DoubleBuffered
		{
			get
			{
				return true;
			}
		}
	}
}
