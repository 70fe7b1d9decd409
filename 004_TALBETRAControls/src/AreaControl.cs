/*
 * User control that paints its own background, either as a solid BackColor fill or as a two-colour
 * linear gradient, plus an optional one-pixel border. Each appearance setter invalidates the
 * control, so the next paint picks up the new value. OnPaint chooses the brush from
 * BackgroundStyle.
 */
using System;
using TALBETRA.Controls;
using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for AreaControl.
	/// </summary>
	public class AreaControl : DoubleBufferedControl
	{
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Defaults to a solid fill; the two gradient colours below are used only by the gradient
		/// styles.
		/// </summary>
		private BackgroundStyle backgroundStyle = BackgroundStyle.SolidColor;
		private System.Drawing.Color firstBackgroundColor = System.Drawing.Color.FromArgb(182, 202, 244);
		private System.Drawing.Color secondBackgroundColor = System.Drawing.Color.FromArgb(140, 170, 230);
		private bool border = false;
		private System.Drawing.Color borderColor;

		public AreaControl()
		{
			using (new LayoutSuspender(this,false))
			{
				InitializeComponent();
			}
		}

		protected override void Dispose(System.Boolean disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}			
			base.Dispose(disposing);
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

		#region Properties
		/// <summary>
		/// Any style other than SolidColor is painted as a gradient, with the direction chosen by
		/// MapBackgroundStyleToLinearGradientMode.
		/// </summary>
		public BackgroundStyle BackgroundStyle
		{
			get
			{
				return backgroundStyle;
			}

			set
			{
				backgroundStyle = value;
				this.Invalidate();
			}
		}

		public System.Drawing.Color FirstBackgroundColor
		{
			get
			{
				return firstBackgroundColor;
			}

			set
			{
				firstBackgroundColor = value;
				this.Invalidate();
			}
		}

		public System.Drawing.Color SecondBackgroundColor
		{
			get
			{
				return secondBackgroundColor;
			}

			set
			{
				secondBackgroundColor = value;
				this.Invalidate();
			}
		}

		public bool Border
		{
			get
			{
				return border;
			}

			set
			{
				border = value;
				this.Invalidate();
			}
		}

		public System.Drawing.Color BorderColor
		{
			get
			{
				return borderColor;
			}

			set
			{
				borderColor = value;
				this.Invalidate();
			}
		}
		#endregion

		#region Painting
		/// <summary>
		/// Fills the whole client rectangle after the base paint, so the fill covers whatever the
		/// base drew. The border, when enabled, is drawn last, on top of the fill.
		/// </summary>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaint (e);

			switch (backgroundStyle)
			{
				// Paint solid 
				case BackgroundStyle.SolidColor:
					using (System.Drawing.SolidBrush solidBrush = new System.Drawing.SolidBrush(this.BackColor))
					{
						e.Graphics.FillRectangle(solidBrush,this.ClientRectangle);
					}
					break;
				// Paint gradient 
				default:
					using (System.Drawing.Drawing2D.LinearGradientBrush linearGradientBrush = new System.Drawing.Drawing2D.LinearGradientBrush(this.ClientRectangle,firstBackgroundColor,secondBackgroundColor,AreaControl.MapBackgroundStyleToLinearGradientMode(backgroundStyle)))
					{
						e.Graphics.FillRectangle(linearGradientBrush,this.ClientRectangle);
					}
					break;
			}

			if (border == true)
			{
				using (System.Drawing.Pen borderPen = new System.Drawing.Pen(borderColor))
				{
					// Width-1 and Height-1 keep the right and bottom edges inside the control. For
					// a 100x40 control, the rectangle spans pixels 0 to 99 across and 0 to 39
					// down.
					e.Graphics.DrawRectangle(borderPen, 0, 0, this.Width-1, this.Height-1);
				}
			}
		}

		/// <summary>
		/// HorizontalGradient maps to Horizontal and VerticalGradient to Vertical. Any other value,
		/// including SolidColor, falls back to Horizontal.
		/// </summary>
		private static System.Drawing.Drawing2D.LinearGradientMode MapBackgroundStyleToLinearGradientMode(BackgroundStyle backgroundStyle)
		{
			if (backgroundStyle == BackgroundStyle.HorizontalGradient)
			{
				return System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
			}
			else if (backgroundStyle == BackgroundStyle.VerticalGradient)
			{
				return System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			}
			//Default use Horizontal
			return System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
		}
		#endregion
	}
}
