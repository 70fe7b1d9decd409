/*
 * A stand-in for the Syncfusion chart control. It keeps the series, axes, legend and colours it is
 * given and draws them with plain GDI+ when Draw is called: the title (its Text) at the top, the
 * legend at the bottom, and between them the plot with its grid and strip lines, the series' points
 * as bars in the series' colours, and the axis labels. When any series stacks, the bars lie across
 * and the points' X positions run up the vertical axis; otherwise they stand on the horizontal
 * axis. The horizontal axis is always PrimaryXAxis and the vertical one PrimaryYAxis.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms.Chart
{
	/// <summary>
	/// Where the legend sits.
	/// </summary>
	public enum ChartLegendPosition
	{
		Bottom
	}

	/// <summary>
	/// The frame drawn around the legend.
	/// </summary>
	public class ChartLegendBorder
	{
		public Color ForeColor { get; set; } = Color.Black;
		public float Width { get; set; } = 1.0f;
	}

	/// <summary>
	/// The legend: a coloured box and the text of each series. Size is its least size; it grows to
	/// fit its entries.
	/// </summary>
	public class ChartLegend
	{
		private ChartLegendBorder border = new ChartLegendBorder();

		public bool Visible { get; set; } = true;
		public Size Size { get; set; }
		public bool ShowBorder { get; set; } = true;

		public ChartLegendBorder Border
		{
			get { return border; }
		}
	}

	/// <summary>
	/// The part of the chart below the title and above the legend, holding the plot and its labels.
	/// </summary>
	public class ChartArea
	{
		public Color BackColor { get; set; } = Color.White;
	}

	/// <summary>
	/// A chart of bar series drawn into pictures.
	/// </summary>
	public class ChartControl : Control
	{
		private const int Gap = 6;
		private const int Tick = 4;

		private ChartLegend legend = new ChartLegend();
		private ChartArea chartArea = new ChartArea();
		private ChartModel model = new ChartModel();
		private List<ChartSeries> series = new List<ChartSeries>();
		private ChartAxis primaryXAxis = new ChartAxis(Orientation.Horizontal);
		private ChartAxis primaryYAxis = new ChartAxis(Orientation.Vertical);

		/// <summary>
		/// Raised for each axis label while the chart draws, with the axis as sender.
		/// </summary>
		public event ChartFormatAxisLabelEventHandler ChartFormatAxisLabel;

		public ChartControl()
		{
		}

		#region properties
		public ChartLegend Legend
		{
			get { return legend; }
		}

		public ChartLegendPosition LegendPosition { get; set; }

		/// <summary>
		/// Fills the plot, inside the axes.
		/// </summary>
		public BrushInfo ChartInterior { get; set; }

		public bool ChartAreaShadow { get; set; }

		public ChartArea ChartArea
		{
			get { return chartArea; }
		}

		public ChartModel Model
		{
			get { return model; }
		}

		/// <summary>
		/// The series drawn, in order; a series' place here picks its colour.
		/// </summary>
		public List<ChartSeries> Series
		{
			get { return series; }
		}

		public ChartAxis PrimaryXAxis
		{
			get { return primaryXAxis; }
		}

		public ChartAxis PrimaryYAxis
		{
			get { return primaryYAxis; }
		}
		#endregion

		#region drawing
		/// <summary>
		/// Draws the chart at the control's size into the top left corner of the image.
		/// </summary>
		public void Draw(Image image)
		{
			using (Graphics g = Graphics.FromImage(image))
			{
				Rectangle area = new Rectangle(0, 0, Width, Height);
				using (Brush brush = new SolidBrush(BackColor))
					g.FillRectangle(brush, area);
				area.Inflate(-Gap, -Gap);
				area = DrawTitle(g, area);
				if (legend.Visible && series.Count > 0)
					area = DrawLegend(g, area);
				using (Brush brush = new SolidBrush(chartArea.BackColor))
					g.FillRectangle(brush, area);
				DrawPlot(g, area);
			}
		}

		private Color SeriesColor(int index)
		{
			return model.ColorModel.GetColor(index);
		}

		/// <summary>
		/// Writes the title across the top and returns the room left below it.
		/// </summary>
		private Rectangle DrawTitle(Graphics g, Rectangle area)
		{
			if (string.IsNullOrEmpty(Text))
				return area;
			int height = (int)Math.Ceiling(g.MeasureString(Text, Font, area.Width).Height);
			using (Brush brush = new SolidBrush(ForeColor))
			using (StringFormat format = new StringFormat())
			{
				format.Alignment = StringAlignment.Center;
				g.DrawString(Text, Font, brush, new RectangleF(area.X, area.Y, area.Width, height), format);
			}
			return Rectangle.FromLTRB(area.Left, area.Top + height + Gap, area.Right, area.Bottom);
		}

		/// <summary>
		/// Draws the legend centred along the bottom, its entries in rows, and returns the room left
		/// above it.
		/// </summary>
		private Rectangle DrawLegend(Graphics g, Rectangle area)
		{
			Font font = DefaultFont;
			int box = font.Height - 4;
			int rowHeight = font.Height + 2;
			Point[] places = new Point[series.Count];
			int x = 0, y = 0, width = 0;
			for (int i = 0; i < series.Count; i++)
			{
				int itemWidth = box + 4 + (int)Math.Ceiling(g.MeasureString(series[i].Text ?? "", font).Width);
				if (x > 0 && x + itemWidth > area.Width - 2 * Gap)
				{
					x = 0;
					y += rowHeight;
				}
				places[i] = new Point(x, y);
				width = Math.Max(width, x + itemWidth);
				x += itemWidth + 3 * Gap;
			}
			Size size = new Size(Math.Max(legend.Size.Width, width + 2 * Gap), Math.Max(legend.Size.Height, y + rowHeight + 2 * Gap));
			Rectangle bounds = new Rectangle(area.Left + (area.Width - size.Width) / 2, area.Bottom - size.Height, size.Width, size.Height);
			if (legend.ShowBorder)
				using (Pen pen = new Pen(legend.Border.ForeColor, legend.Border.Width))
					g.DrawRectangle(pen, bounds);
			using (Brush text = new SolidBrush(ForeColor))
				for (int i = 0; i < series.Count; i++)
				{
					int left = bounds.Left + Gap + places[i].X;
					int top = bounds.Top + Gap + places[i].Y;
					using (Brush brush = new SolidBrush(SeriesColor(i)))
						g.FillRectangle(brush, left, top + (rowHeight - box) / 2, box, box);
					g.DrawString(series[i].Text ?? "", font, text, left + box + 4, top);
				}
			return Rectangle.FromLTRB(area.Left, area.Top, area.Right, bounds.Top - Gap);
		}

		/// <summary>
		/// Scales both axes, makes room for their labels and draws the plot.
		/// </summary>
		private void DrawPlot(Graphics g, Rectangle area)
		{
			bool across = series.Exists(s => s.Type == ChartSeriesType.StackingBar);
			ChartAxis categoryAxis = across ? primaryYAxis : primaryXAxis;
			ChartAxis valueAxis = across ? primaryXAxis : primaryYAxis;
			ScaleAxes(categoryAxis, valueAxis);

			string[] xLabels = Labels(primaryXAxis);
			string[] yLabels = Labels(primaryYAxis);
			int left = 0;
			foreach (string label in yLabels)
				left = Math.Max(left, (int)Math.Ceiling(g.MeasureString(label, primaryYAxis.Font).Width));
			left = Math.Min(left + Tick + Gap, area.Width / 3);
			Rectangle plot = Rectangle.FromLTRB(area.Left + left, area.Top + Gap, area.Right - 2 * Gap, area.Bottom);
			primaryXAxis.Place(plot.Left, plot.Width);
			int spacing = Math.Max(1, plot.Width / primaryXAxis.Steps);
			int bottom = 0;
			foreach (string label in xLabels)
				bottom = Math.Max(bottom, (int)Math.Ceiling(g.MeasureString(label, primaryXAxis.Font, spacing).Height));
			plot.Height -= bottom + Tick + 2;
			primaryYAxis.Place(plot.Bottom, -plot.Height);

			if (ChartInterior != null)
				ChartInterior.Fill(g, plot);
			DrawGrid(g, primaryXAxis, plot);
			DrawGrid(g, primaryYAxis, plot);
			g.SetClip(plot);
			foreach (ChartStripLine line in primaryXAxis.StripLines)
				DrawStripLine(g, line, plot);
			foreach (ChartStripLine line in primaryYAxis.StripLines)
				DrawStripLine(g, line, plot);
			DrawBars(g, categoryAxis, valueAxis, across);
			g.ResetClip();
			using (Pen pen = new Pen(ForeColor))
			{
				g.DrawLine(pen, plot.Left, plot.Top, plot.Left, plot.Bottom);
				g.DrawLine(pen, plot.Left, plot.Bottom, plot.Right, plot.Bottom);
			}
			DrawLabels(g, primaryXAxis, xLabels, plot);
			DrawLabels(g, primaryYAxis, yLabels, plot);
		}

		/// <summary>
		/// Gives the category axis one slot per whole X from the lowest (or 0) to the highest, and the
		/// value axis a round range from 0 (or the lowest value) to the highest bar or stack, unless
		/// an axis has its own Range.
		/// </summary>
		private void ScaleAxes(ChartAxis categoryAxis, ChartAxis valueAxis)
		{
			double first = 0, last = 1, low = 0, high = 0;
			Dictionary<double, double> stacks = new Dictionary<double, double>();
			foreach (ChartSeries s in series)
				foreach (ChartPoint point in s.Points.Items)
				{
					first = Math.Min(first, Math.Floor(point.X));
					last = Math.Max(last, Math.Floor(point.X) + 1);
					double top = point.Y;
					if (s.Type == ChartSeriesType.StackingBar)
					{
						double sum;
						stacks.TryGetValue(point.X, out sum);
						top = sum + point.Y;
						stacks[point.X] = top;
					}
					low = Math.Min(low, top);
					high = Math.Max(high, top);
				}
			categoryAxis.Scale(first, last, 1, true);
			double step = NiceStep(high - low);
			valueAxis.Scale(Math.Floor(low / step) * step, Math.Ceiling(high / step) * step, step, false);
		}

		/// <summary>
		/// A step of 1, 2 or 5 times a power of ten that splits the span into about five parts.
		/// </summary>
		private static double NiceStep(double span)
		{
			if (span <= 0)
				return 1;
			double raw = span / 5;
			double magnitude = Math.Pow(10, Math.Floor(Math.Log10(raw)));
			double fraction = raw / magnitude;
			return (fraction <= 1 ? 1 : fraction <= 2 ? 2 : fraction <= 5 ? 5 : 10) * magnitude;
		}

		/// <summary>
		/// The labels of an axis, each offered to the ChartFormatAxisLabel handlers; a handler that
		/// sets Handled replaces the label with its own.
		/// </summary>
		private string[] Labels(ChartAxis axis)
		{
			string[] labels = new string[axis.LabelCount];
			for (int i = 0; i < labels.Length; i++)
			{
				double value = axis.Min + i * axis.Interval;
				string label = axis.DefaultLabel(i, value);
				if (ChartFormatAxisLabel != null)
				{
					ChartFormatAxisLabelEventArgs args = new ChartFormatAxisLabelEventArgs(axis.Orientation, value, label);
					ChartFormatAxisLabel(axis, args);
					if (args.Handled)
						label = args.Label;
				}
				labels[i] = label ?? "";
			}
			return labels;
		}

		private void DrawGrid(Graphics g, ChartAxis axis, Rectangle plot)
		{
			if (!axis.DrawGrid)
				return;
			using (Pen pen = new Pen(Color.LightGray))
				for (int i = 0; i <= axis.Steps; i++)
				{
					float at = axis.Map(axis.Min + i * axis.Interval);
					if (axis.Orientation == Orientation.Horizontal)
						g.DrawLine(pen, at, plot.Top, at, plot.Bottom);
					else
						g.DrawLine(pen, plot.Left, at, plot.Right, at);
				}
		}

		/// <summary>
		/// Fills the bands of a strip line: at Offset (from the axis minimum when StartAtAxisPosition
		/// is set), then every Period up to the axis maximum.
		/// </summary>
		private void DrawStripLine(Graphics g, ChartStripLine line, Rectangle plot)
		{
			if (!line.Enabled || line.Interior == null)
				return;
			ChartAxis along = line.Vertical ? primaryXAxis : primaryYAxis;
			double start = (line.StartAtAxisPosition ? along.Min : 0) + line.Offset;
			for (int k = 0; k == 0 || line.Period > 0; k++)
			{
				double at = start + k * line.Period;
				if (at > along.Max)
					break;
				float a = along.Map(at);
				float b = along.Map(at + line.Width);
				float low = Math.Min(a, b);
				float size = Math.Max(1, Math.Abs(b - a));
				RectangleF band = line.Vertical ? new RectangleF(low, plot.Top, size, plot.Height) : new RectangleF(plot.Left, low, plot.Width, size);
				line.Interior.Fill(g, band);
				if (!string.IsNullOrEmpty(line.Text))
					using (Brush brush = new SolidBrush(ForeColor))
						g.DrawString(line.Text, along.Font, brush, band.Location);
			}
		}

		/// <summary>
		/// Draws every point as a bar in its series' colour, outlined as its prepared style says.
		/// Bars of Bar series share their slot side by side; those of StackingBar series continue
		/// the stack at their X.
		/// </summary>
		private void DrawBars(Graphics g, ChartAxis categoryAxis, ChartAxis valueAxis, bool across)
		{
			int sideBySide = series.FindAll(s => s.Type == ChartSeriesType.Bar).Count;
			int place = 0;
			double zero = Math.Max(valueAxis.Min, Math.Min(0, valueAxis.Max));
			Dictionary<double, double> stacks = new Dictionary<double, double>();
			for (int i = 0; i < series.Count; i++)
			{
				ChartSeries s = series[i];
				bool stacked = s.Type == ChartSeriesType.StackingBar;
				foreach (ChartPoint point in s.Points.Items)
				{
					ChartStyleInfo style = s.PointStyle();
					double width = style.PointWidth;
					double low = Math.Floor(point.X) + (1 - width) / 2;
					double from = zero, to = point.Y;
					if (stacked)
					{
						stacks.TryGetValue(point.X, out from);
						to = from + point.Y;
						stacks[point.X] = to;
					}
					else
					{
						width /= sideBySide;
						low += place * width;
					}
					float a = valueAxis.Map(from), b = valueAxis.Map(to);
					float c = categoryAxis.Map(low), d = categoryAxis.Map(low + width);
					RectangleF bar = across
						? RectangleF.FromLTRB(Math.Min(a, b), Math.Min(c, d), Math.Max(a, b), Math.Max(c, d))
						: RectangleF.FromLTRB(Math.Min(c, d), Math.Min(a, b), Math.Max(c, d), Math.Max(a, b));
					using (Brush brush = new SolidBrush(SeriesColor(i)))
						g.FillRectangle(brush, bar);
					if (style.Border.Color.A > 0)
						using (Pen pen = new Pen(style.Border.Color))
						{
							pen.DashStyle = style.Border.DashStyle;
							g.DrawRectangle(pen, bar.X, bar.Y, bar.Width, bar.Height);
						}
				}
				if (!stacked)
					place++;
			}
		}

		/// <summary>
		/// Draws an axis' tick marks and its labels: below the horizontal axis, centred on their
		/// tick or slot, or left of the vertical one.
		/// </summary>
		private void DrawLabels(Graphics g, ChartAxis axis, string[] labels, Rectangle plot)
		{
			bool horizontal = axis.Orientation == Orientation.Horizontal;
			using (Pen pen = new Pen(ForeColor))
				for (int i = 0; i <= axis.Steps; i++)
				{
					float at = axis.Map(axis.Min + i * axis.Interval);
					if (horizontal)
						g.DrawLine(pen, at, plot.Bottom, at, plot.Bottom + Tick);
					else
						g.DrawLine(pen, plot.Left - Tick, at, plot.Left, at);
				}
			float spacing = Math.Abs(axis.Map(axis.Min + axis.Interval) - axis.Map(axis.Min));
			float height = axis.Font.GetHeight(g);
			using (Brush brush = new SolidBrush(ForeColor))
			using (StringFormat format = new StringFormat())
			{
				format.Alignment = horizontal ? StringAlignment.Center : StringAlignment.Far;
				format.LineAlignment = horizontal ? StringAlignment.Near : StringAlignment.Center;
				for (int i = 0; i < labels.Length; i++)
				{
					float at = axis.LabelPosition(i);
					RectangleF box = horizontal
						? new RectangleF(at - spacing / 2, plot.Bottom + Tick + 2, spacing, Height - plot.Bottom)
						: new RectangleF(0, at - height, plot.Left - Tick - 2, 2 * height);
					g.DrawString(labels[i], axis.Font, brush, box, format);
				}
			}
		}
		#endregion
	}
}
