/*
 * A stand-in for the Syncfusion chart control's brush description. A BrushInfo names the colour
 * an area is filled with; the chart asks it to fill rectangles while it draws. The only gradient
 * style is None, so every fill is solid in the first colour given.
 */
using System.Drawing;

namespace Syncfusion.Drawing
{
	/// <summary>
	/// Ways of blending the colours of a BrushInfo.
	/// </summary>
	public enum GradientStyle
	{
		None
	}

	/// <summary>
	/// Describes how an area of a chart is filled.
	/// </summary>
	public class BrushInfo
	{
		private Color color;

		/// <summary>
		/// An empty brush, which fills nothing.
		/// </summary>
		public BrushInfo() : this(Color.Empty)
		{
		}

		/// <summary>
		/// A solid brush of the given colour.
		/// </summary>
		public BrushInfo(Color color) : this(GradientStyle.None, color, color)
		{
		}

		/// <summary>
		/// A brush blending from one colour to another in the given style. With GradientStyle.None
		/// the fill is solid in the first colour.
		/// </summary>
		public BrushInfo(GradientStyle style, Color fromColor, Color toColor)
		{
			this.color = fromColor;
		}

		/// <summary>
		/// Fills the rectangle with this brush; an empty or fully transparent brush leaves it as it is.
		/// </summary>
		internal void Fill(Graphics g, RectangleF rect)
		{
			if (color.A == 0)
				return;
			using (Brush brush = new SolidBrush(color))
				g.FillRectangle(brush, rect);
		}
	}
}
