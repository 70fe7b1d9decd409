/*
 * A stand-in for the axes of the Syncfusion chart control. An axis holds the range, font, grid
 * switch, label source and strip lines its chart draws with. Its range is the MinMaxInfo given, or
 * else one the chart works out from the points. A category axis (the one that carries the points'
 * X positions) gives each whole X a slot one unit wide and writes the label of X in the slot's
 * middle. Labels are the tick values, or the entries of the label model when the value type is
 * Custom and not automatic, and the chart's ChartFormatAxisLabel handlers may replace each of them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms.Chart
{
	/// <summary>
	/// Where an axis takes its labels from.
	/// </summary>
	public enum ChartValueType
	{
		Custom
	}

	/// <summary>
	/// Gives the labels of an axis by tick index.
	/// </summary>
	public interface IChartAxisLabelModel
	{
		int Count { get; }
		string GetLabelAt(int index);
	}

	/// <summary>
	/// The range of an axis and the distance between its ticks.
	/// </summary>
	public class MinMaxInfo
	{
		internal double Min;
		internal double Max;
		internal double Interval;

		public MinMaxInfo(double min, double max, double interval)
		{
			Min = min;
			Max = max;
			Interval = interval;
		}
	}

	/// <summary>
	/// A band across the plot area at a position of an axis, repeated every Period when that is set.
	/// A vertical band is placed along the horizontal axis, a horizontal one along the vertical axis.
	/// </summary>
	public class ChartStripLine
	{
		public bool Enabled { get; set; } = true;
		public bool Vertical { get; set; }
		/// <summary>
		/// When set, Offset counts from the axis minimum instead of from zero.
		/// </summary>
		public bool StartAtAxisPosition { get; set; }
		public double Offset { get; set; }
		/// <summary>
		/// The distance between repeats; zero draws the band once.
		/// </summary>
		public double Period { get; set; }
		/// <summary>
		/// The width of the band in axis units. A band is at least one pixel wide.
		/// </summary>
		public double Width { get; set; } = 1;
		public string Text { get; set; } = "";
		public BrushInfo Interior { get; set; } = new BrushInfo(Color.Gainsboro);
	}

	/// <summary>
	/// Data of the ChartFormatAxisLabel event: the axis and tick value a label is made for. A handler
	/// sets Label and Handled to replace the label.
	/// </summary>
	public class ChartFormatAxisLabelEventArgs : EventArgs
	{
		private Orientation orientation;
		private double value;

		internal ChartFormatAxisLabelEventArgs(Orientation orientation, double value, string label)
		{
			this.orientation = orientation;
			this.value = value;
			Label = label;
		}

		/// <summary>
		/// The chart has only its two primary axes.
		/// </summary>
		public bool IsAxisPrimary
		{
			get { return true; }
		}

		public Orientation AxisOrientation
		{
			get { return orientation; }
		}

		public double Value
		{
			get { return value; }
		}

		public string Label { get; set; }
		public bool Handled { get; set; }
	}

	/// <summary>
	/// Handles the ChartFormatAxisLabel event; the sender is the ChartAxis being labelled.
	/// </summary>
	public delegate void ChartFormatAxisLabelEventHandler(object sender, ChartFormatAxisLabelEventArgs args);

	/// <summary>
	/// One axis of a chart.
	/// </summary>
	public class ChartAxis
	{
		private List<ChartStripLine> stripLines = new List<ChartStripLine>();

		// range in use while the chart draws, and where it lies on the picture
		internal double Min, Max, Interval;
		internal bool Category;
		private float start, length;

		internal ChartAxis(Orientation orientation)
		{
			Orientation = orientation;
		}

		internal Orientation Orientation { get; private set; }

		public Font Font { get; set; } = Control.DefaultFont;
		public MinMaxInfo Range { get; set; }
		public bool DrawGrid { get; set; }
		public ChartValueType ValueType { get; set; }
		public bool AutoValueType { get; set; } = true;
		public IChartAxisLabelModel LabelsImpl { get; set; }

		public List<ChartStripLine> StripLines
		{
			get { return stripLines; }
		}

		#region drawing helpers
		/// <summary>
		/// Takes the range to draw with: Range when set, else the given one with the given interval.
		/// </summary>
		internal void Scale(double min, double max, double interval, bool category)
		{
			Category = category;
			if (Range != null)
			{
				min = Range.Min;
				max = Range.Max;
				interval = Range.Interval;
			}
			if (max <= min)
				max = min + 1;
			if (interval <= 0)
				interval = max - min;
			Min = min;
			Max = max;
			Interval = interval;
		}

		/// <summary>
		/// The number of ticks after the first one.
		/// </summary>
		internal int Steps
		{
			get { return Math.Max(1, (int)Math.Round((Max - Min) / Interval)); }
		}

		/// <summary>
		/// The number of labels: one per tick, or one per slot on a category axis.
		/// </summary>
		internal int LabelCount
		{
			get { return Category ? Steps : Steps + 1; }
		}

		/// <summary>
		/// The pixel a label is centred on: its tick, or the middle of its slot on a category axis.
		/// </summary>
		internal float LabelPosition(int index)
		{
			return Map(Min + (Category ? index + 0.5 : index) * Interval);
		}

		/// <summary>
		/// The label of a tick before any handler sees it.
		/// </summary>
		internal string DefaultLabel(int index, double value)
		{
			if (!AutoValueType && ValueType == ChartValueType.Custom && LabelsImpl != null)
				return index < LabelsImpl.Count ? LabelsImpl.GetLabelAt(index) : "";
			return value.ToString("0.##");
		}

		/// <summary>
		/// Places the axis on the picture: value Min maps to pixel start, Max to start + length.
		/// </summary>
		internal void Place(float start, float length)
		{
			this.start = start;
			this.length = length;
		}

		internal float Map(double value)
		{
			return start + (float)((value - Min) / (Max - Min) * length);
		}
		#endregion
	}
}
