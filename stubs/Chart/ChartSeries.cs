/*
 * A stand-in for the series and model of the Syncfusion chart control. The model makes series and
 * holds the colour model that gives each series its colour by its place in the chart. A series
 * keeps its name, legend text, chart type, points and style. Before each point is drawn the series
 * hands a copy of its style to its PrepareStyle handlers, and the point is drawn with the copy as
 * they left it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Syncfusion.Windows.Forms
{
	/// <summary>
	/// The colour and dash of a line, such as the outline of a bar. An empty colour draws no line.
	/// </summary>
	public class LineInfo
	{
		public Color Color { get; set; } = Color.Empty;
		public DashStyle DashStyle { get; set; } = DashStyle.Solid;
	}
}

namespace Syncfusion.Windows.Forms.Chart
{
	/// <summary>
	/// How a series draws its points. Bar stands a bar on the horizontal axis at each point's X, the
	/// bars of several series side by side; StackingBar lays the bars across at each point's X on
	/// the vertical axis, each series continuing where the one before it ended.
	/// </summary>
	public enum ChartSeriesType
	{
		Bar,
		StackingBar
	}

	/// <summary>
	/// Direction of a point's text.
	/// </summary>
	public enum ChartTextOrientation
	{
		Horizontal
	}

	/// <summary>
	/// Which colours the series take.
	/// </summary>
	public enum ChartColorPalette
	{
		Custom
	}

	/// <summary>
	/// How the points of a series are drawn. PointWidth is the share of a slot a bar (or the bars of
	/// one X together) fills.
	/// </summary>
	public class ChartStyleInfo
	{
		private LineInfo border = new LineInfo();

		public float PointWidth { get; set; } = 0.8f;
		public Color TextColor { get; set; } = Color.Black;
		public ChartTextOrientation TextOrientation { get; set; }
		public bool DisplayShadow { get; set; }

		public LineInfo Border
		{
			get { return border; }
		}

		internal ChartStyleInfo Copy()
		{
			ChartStyleInfo copy = (ChartStyleInfo)MemberwiseClone();
			copy.border = new LineInfo();
			copy.border.Color = border.Color;
			copy.border.DashStyle = border.DashStyle;
			return copy;
		}
	}

	/// <summary>
	/// Data of the PrepareStyle event: the style one point is about to be drawn with.
	/// </summary>
	public class ChartPrepareStyleInfoEventArgs : EventArgs
	{
		private ChartStyleInfo style;

		internal ChartPrepareStyleInfoEventArgs(ChartStyleInfo style)
		{
			this.style = style;
		}

		public ChartStyleInfo Style
		{
			get { return style; }
		}
	}

	/// <summary>
	/// Handles the PrepareStyle event; the sender is the ChartSeries.
	/// </summary>
	public delegate void ChartPrepareStyleInfoHandler(object sender, ChartPrepareStyleInfoEventArgs args);

	/// <summary>
	/// One point of a series.
	/// </summary>
	internal struct ChartPoint
	{
		internal double X;
		internal double Y;
	}

	/// <summary>
	/// The points of a series in the order they were added.
	/// </summary>
	public class ChartPointCollection
	{
		internal List<ChartPoint> Items = new List<ChartPoint>();

		public void Add(double x, double y)
		{
			ChartPoint point = new ChartPoint();
			point.X = x;
			point.Y = y;
			Items.Add(point);
		}
	}

	/// <summary>
	/// A named row of points drawn in one chart type.
	/// </summary>
	public class ChartSeries
	{
		private string name;
		private ChartPointCollection points = new ChartPointCollection();
		private ChartStyleInfo style = new ChartStyleInfo();

		public event ChartPrepareStyleInfoHandler PrepareStyle;

		internal ChartSeries(string name, ChartSeriesType type)
		{
			this.name = name;
			Type = type;
			Text = name;
		}

		internal ChartSeriesType Type { get; private set; }

		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// The text shown for the series in the legend.
		/// </summary>
		public string Text { get; set; }

		public ChartPointCollection Points
		{
			get { return points; }
		}

		public ChartStyleInfo Style
		{
			get { return style; }
		}

		/// <summary>
		/// The style a point is drawn with, after the PrepareStyle handlers saw it.
		/// </summary>
		internal ChartStyleInfo PointStyle()
		{
			ChartPrepareStyleInfoEventArgs args = new ChartPrepareStyleInfoEventArgs(style.Copy());
			if (PrepareStyle != null)
				PrepareStyle(this, args);
			return args.Style;
		}
	}

	/// <summary>
	/// The colours series take by their place in the chart.
	/// </summary>
	public class ChartColorModel
	{
		// used while no custom colours are given
		private static readonly Color[] standardColors = { Color.SteelBlue, Color.Orange, Color.SeaGreen,
			Color.Firebrick, Color.MediumPurple, Color.Goldenrod };

		public Color[] CustomColors { get; set; }
		public ChartColorPalette Palette { get; set; }

		internal Color GetColor(int index)
		{
			Color[] colors = standardColors;
			if (Palette == ChartColorPalette.Custom && CustomColors != null && CustomColors.Length > 0)
				colors = CustomColors;
			return colors[index % colors.Length];
		}
	}

	/// <summary>
	/// Makes the series of a chart and holds its colour model.
	/// </summary>
	public class ChartModel
	{
		private ChartColorModel colorModel = new ChartColorModel();

		public ChartColorModel ColorModel
		{
			get { return colorModel; }
		}

		/// <summary>
		/// A new empty series; the caller adds it to the chart's Series.
		/// </summary>
		public ChartSeries NewSeries(string name, ChartSeriesType type)
		{
			return new ChartSeries(name, type);
		}
	}
}
