/*
 * Renders three report charts off-screen with Syncfusion chart controls and writes each one as a
 * PNG file. Each public method reads named values from a Hashtable of results, builds a
 * ChartControl that is never shown, wires the label and style event handlers, and hands it to
 * SaveChartToFile, which draws it into a white bitmap. The shared chartItems table holds the four
 * section names of the chart being built. Every method clears and refills it before drawing, and
 * the horizontal-axis label handler reads it while the chart draws, so one instance must build
 * only one chart at a time.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

using TALBETRA.Utility;
using TALBETRA.Controls;

using Syncfusion.Drawing;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Chart;
using System.Drawing.Drawing2D;

namespace ReportPackage
{
	/// <summary>
	/// Provides a class to create the various charts for the Report document
	/// </summary>
	public class ReportCharts
	{
		/// <summary>
		/// Maps the boxed int keys 0 to 3 to the section names used as category labels. The label
		/// handler casts the axis value to int so that its boxed key matches these.
		/// </summary>
		Hashtable chartItems = new Hashtable();
		/// <summary>
		/// One font instance is shared by both axes of every chart this instance builds.
		/// </summary>
		Font axisFont = new Font("Arial",8);
  
		public ReportCharts()
		{

		}

		#region distribution charts - defense in depth, risk distribution
		/// <summary>
		/// Draws the risk and defense scores as two bar series over four sections, at X positions 0
		/// to 3. Every key read here must exist and hold a boxed double. A missing key or a value
		/// of another type throws before anything is saved, and this method has no catch, so the
		/// exception reaches the caller.
		/// </summary>
		public void RiskDefenseDistribution(string filename, Hashtable resultValues)
		{
			// Clearing first is required because Hashtable.Add throws on a key that is already
			// present, so a second call on the same instance would fail without it.
			chartItems.Clear();
			chartItems.Add(0,resultValues["Section0"]);
			chartItems.Add(1,resultValues["Section1"]);
			chartItems.Add(2,resultValues["Section2"]);
			chartItems.Add(3,resultValues["Section3"]);
			
			ArrayList riskScores = new ArrayList();
			riskScores.Add((double)resultValues["BRP.SRW.3"]);
			riskScores.Add((double)resultValues["BRP.SRW.4"]);
			riskScores.Add((double)resultValues["BRP.SRW.5"]);
			riskScores.Add((double)resultValues["BRP.SRW.6"]);
			ArrayList defenseScores = new ArrayList();
			defenseScores.Add((double)resultValues["DiDi.ARW.8"]);
			defenseScores.Add((double)resultValues["DiDi.ARW.9"]);
			defenseScores.Add((double)resultValues["DiDi.ARW.10"]);
			defenseScores.Add((double)resultValues["DiDi.ARW.11"]);

			Syncfusion.Windows.Forms.Chart.ChartControl chart = new Syncfusion.Windows.Forms.Chart.ChartControl();
			chart.Text = (string)resultValues["Chart1Name"];
			chart.Font = new Font("Arial",12.0f,FontStyle.Regular);
			chart.BackColor = Color.White;
			chart.Legend.Visible = true;
			
			chart.ChartInterior = new BrushInfo(Color.White);
			chart.ChartAreaShadow = false;
			chart.ForeColor = Color.Black;
			chart.Legend.Size = new Size(12,12);
			chart.Legend.Border.ForeColor = Color.FromArgb(0, 0, 0, 0);
			chart.Legend.Border.Width = 1.0f;
			
			chart.Width = 560;
			chart.Height = 320;
			// X-axis labels come from chartItems through this handler, so a tick at 2 is shown as
			// the Section2 name.
			chart.ChartFormatAxisLabel += new  Syncfusion.Windows.Forms.Chart.ChartFormatAxisLabelEventHandler(ChartControl_FormatSectionAxisLabel);
			chart.PrimaryXAxis.Font = axisFont;
			chart.PrimaryYAxis.Font = axisFont;
			
			chart.LegendPosition = ChartLegendPosition.Bottom;
			// The Y axis runs from 0 to 110 with a tick every 10, which leaves one tick above a
			// value of 100.
			chart.PrimaryYAxis.Range = new Syncfusion.Windows.Forms.Chart.MinMaxInfo(0, 110, 10);
			chart.PrimaryXAxis.DrawGrid = false;
			chart.PrimaryYAxis.DrawGrid = true;

			System.Drawing.Color[] colors = new Color[4];
			colors[0] = Color.FromArgb(1,114,137);
			colors[1] = Color.FromArgb(125,190,38);
			colors[2] = Color.FromArgb(151,31,31);
			colors[3] = Color.FromArgb(235,187,9);

			
			// With the Custom palette, series take these colors in the order they are added, so
			// the risk series gets the first color and the defense series the second.
			chart.Model.ColorModel.CustomColors = colors;
			chart.Model.ColorModel.Palette = Syncfusion.Windows.Forms.Chart.ChartColorPalette.Custom;

			ChartSeries riskSeries = chart.Model.NewSeries((string)resultValues["ReportText.204"],ChartSeriesType.Bar);
			riskSeries.Text = riskSeries.Name;
			riskSeries.PrepareStyle += new Syncfusion.Windows.Forms.Chart.ChartPrepareStyleInfoHandler(ChartControlSeries_PrepareStyle);
			// Each loop adds exactly four points at X 0 to 3. These match the four entries in
			// chartItems and the 0-to-4 range that the label handler accepts.
			for( int k=0; k<4; k++)
			{
				riskSeries.Points.Add(k, double.Parse(riskScores[k].ToString()));
			}
			chart.Series.Add (riskSeries);
			
			ChartSeries defenseSeries = chart.Model.NewSeries((string)resultValues["ReportText.205"],ChartSeriesType.Bar);
			defenseSeries.Text = defenseSeries.Name;
			defenseSeries.PrepareStyle += new Syncfusion.Windows.Forms.Chart.ChartPrepareStyleInfoHandler(ChartControlSeries_PrepareStyle);
			for( int k=0; k<4; k++)
			{
				defenseSeries.Points.Add(k, double.Parse(defenseScores[k].ToString()));
			}
			chart.Series.Add (defenseSeries);
			
			chart.ChartArea.BackColor = Color.White;
			chart.ChartInterior = new BrushInfo(Syncfusion.Drawing.GradientStyle.None, Color.White, Color.White);
			chart.BackColor = Color.White;
			SaveChartToFile(chart,filename);
		}
		#endregion
		
		#region bar chart for security maturity ranking
		/// <summary>
		/// Draws one stacked horizontal bar per result table: resultTables[i] becomes the row at Y
		/// position i, and its four DiDi.AM values stack as four segments. Only resultTables[0]
		/// supplies the title, axis labels and section names, so at least one table is needed. Two
		/// tables give the comparison view.
		/// </summary>
		public void SecurityMaturity(string filename, Hashtable[] resultTables)
		{
			chartItems.Clear();
			chartItems.Add(0,resultTables[0]["Section0"]);
			chartItems.Add(1,resultTables[0]["Section1"]);
			chartItems.Add(2,resultTables[0]["Section2"]);
			chartItems.Add(3,resultTables[0]["Section3"]);

			Syncfusion.Windows.Forms.Chart.ChartControl chart = new Syncfusion.Windows.Forms.Chart.ChartControl();
			chart.Text = (string)resultTables[0]["Chart4Name"];
			chart.Font = new Font("Arial",12.0f, FontStyle.Regular);
			chart.BackColor = Color.White;
			chart.Legend.Visible = true;

			chart.ChartInterior = new BrushInfo(Color.White);
			chart.ChartAreaShadow = false;
			chart.ForeColor = Color.Black;
			chart.Legend.ShowBorder = false;
			chart.Legend.Size = new Size(12,12);
			chart.Width = 560;
			chart.Height = 220;

			chart.LegendPosition = ChartLegendPosition.Bottom;
			// The X axis spans 0 to 400 with an interval of 400/6, so it is split into six equal
			// steps.
			chart.PrimaryXAxis.Range = new Syncfusion.Windows.Forms.Chart.MinMaxInfo(0, 400, 66.66666666666667);
			chart.PrimaryXAxis.DrawGrid = false;
			chart.PrimaryYAxis.DrawGrid = false;
			chart.ChartFormatAxisLabel += new  Syncfusion.Windows.Forms.Chart.ChartFormatAxisLabelEventHandler(ChartControl_FormatRowAxisLabel);

			chart.PrimaryXAxis.Font = axisFont;
			chart.PrimaryYAxis.Font = axisFont;

			System.Drawing.Color[] colors = new System.Drawing.Color[4];
			colors[0] = Color.FromArgb(191,230,140);
			colors[1] = Color.FromArgb(84,30,76);
			colors[2] = Color.FromArgb(255,182,1);
			colors[3] = Color.FromArgb(225,88,65);


			chart.Model.ColorModel.CustomColors = colors;
			chart.Model.ColorModel.Palette = Syncfusion.Windows.Forms.Chart.ChartColorPalette.Custom;

			chart.BackColor = Color.White;
			chart.ChartArea.BackColor = Color.White;

			chart.PrimaryXAxis.ValueType = Syncfusion.Windows.Forms.Chart.ChartValueType.Custom;
			chart.PrimaryXAxis.AutoValueType = false;
			// Blank entries alternate with the three named labels, so text appears only at every
			// second position.
			chart.PrimaryXAxis.LabelsImpl = new ChartAxisLabelModel(new string[] { "", (string)resultTables[0]["BaselineLabel"], "", (string)resultTables[0]["StandardizedLabel"], "", (string)resultTables[0]["OptimizedLabel"] });
			
			// With a second table, both rows get names on the Y axis and the chart grows from 220
			// to 270 pixels to fit them. With one table, the Y labels stay blank.
			if (resultTables.Length > 1) //COMPOSITE
			{
				chart.PrimaryYAxis.LabelsImpl = new ChartAxisLabelModel(new string[] { resultTables[0]["DidiName"].ToString(), resultTables[1]["DidiName"].ToString() } );
				chart.Height += 50;
			}
			else {
				chart.PrimaryYAxis.LabelsImpl = new ChartAxisLabelModel(new string[] { "", "" } );
			}
			ChartStripLine verticalLine = new ChartStripLine();
			verticalLine.Enabled = true;
			verticalLine.Vertical = true;
			verticalLine.StartAtAxisPosition = true;
			// A period of 133 repeats the vertical line about every two X intervals, since 2 ×
			// 66.67 ≈ 133.3.
			verticalLine.Period = 133;
			verticalLine.Text = "";
			verticalLine.Interior = new BrushInfo(Color.Black);
			chart.PrimaryXAxis.StripLines.Add(verticalLine);

			ChartStripLine horizontalLine = new ChartStripLine();
			horizontalLine.Enabled = true;
			horizontalLine.Vertical = false;
			horizontalLine.StartAtAxisPosition = true;
			// This line is 0.01 units wide and sits at Y 1.98, above the rows at positions 0 and
			// 1.
			horizontalLine.Offset = 1.98;
			horizontalLine.Width = 0.01;
			horizontalLine.Text = "";
			horizontalLine.Interior = new BrushInfo(Color.Black);
			chart.PrimaryYAxis.StripLines.Add(horizontalLine);
			
			// All four series are created before any point is added, so Series[0] to Series[3]
			// already exist when the loop below fills them by index.
			for(int i=0; i<4; i++)
			{
				ChartSeries series = chart.Model.NewSeries((string)chartItems[i],ChartSeriesType.StackingBar);
				series.Text = series.Name;
				series.PrepareStyle += new Syncfusion.Windows.Forms.Chart.ChartPrepareStyleInfoHandler(ChartControlSeries_PrepareStyle2);
				// Bars are narrowed to 0.75 only when there are two rows.
				if (resultTables.Length > 1)	//COMPOSITE
					series.Style.PointWidth = 0.75f;
				chart.Series.Add(series);
			}
			// Each series gets one point per table: series k takes the k-th value of table i at
			// position i, so all segments of one row share Y position i.
			for(int i=0; i<resultTables.Length; i++)
			{
				Hashtable t = resultTables[i];
				chart.Series[0].Points.Add( i, (double)t["DiDi.AM.8"] );
				chart.Series[1].Points.Add( i, (double)t["DiDi.AM.9"] );
				chart.Series[2].Points.Add( i, (double)t["DiDi.AM.10"] );
				chart.Series[3].Points.Add( i, (double)t["DiDi.AM.11"] );
			}
			SaveChartToFile(chart,filename);
		}
		#endregion

		#region distribution chart - defense in depth change
		/// <summary>
		/// Draws the comparison result's defense scores beside the current ones as two bar series
		/// over four sections. Any exception, such as a missing key or a value that is not a boxed
		/// double, is caught and ignored. In that case no file is written and the caller is not
		/// told.
		/// </summary>
		public void DefenseInDepthChange(string filename, Hashtable resultValues)
		{
			try
			{
				chartItems.Clear();
				chartItems.Add(0,resultValues["Section0"]);
				chartItems.Add(1,resultValues["Section1"]);
				chartItems.Add(2,resultValues["Section2"]);
				chartItems.Add(3,resultValues["Section3"]);

				ArrayList riskScores = new ArrayList();
				riskScores.Add((double)resultValues["BRP.SRW.3"]);
				riskScores.Add((double)resultValues["BRP.SRW.4"]);
				riskScores.Add((double)resultValues["BRP.SRW.5"]);
				riskScores.Add((double)resultValues["BRP.SRW.6"]);
				ArrayList defenseScores = new ArrayList();
				defenseScores.Add((double)resultValues["DiDi.ARW.8"]);
				defenseScores.Add((double)resultValues["DiDi.ARW.9"]);
				defenseScores.Add((double)resultValues["DiDi.ARW.10"]);
				defenseScores.Add((double)resultValues["DiDi.ARW.11"]);

				ArrayList comparisonDefenseScores = new ArrayList();
				comparisonDefenseScores.Add((double)resultValues["DiDiComp.ARW.8"]);
				comparisonDefenseScores.Add((double)resultValues["DiDiComp.ARW.9"]);
				comparisonDefenseScores.Add((double)resultValues["DiDiComp.ARW.10"]);
				comparisonDefenseScores.Add((double)resultValues["DiDiComp.ARW.11"]);

				Syncfusion.Windows.Forms.Chart.ChartControl chart = new Syncfusion.Windows.Forms.Chart.ChartControl();
				chart.Text = resultValues["Chart3Name"].ToString();
				chart.Font = new Font("Arial", 12.0f, FontStyle.Regular);
				chart.BackColor = Color.White;
				chart.Legend.Visible = true;

				chart.ChartInterior = new BrushInfo(Color.White);
				chart.ChartAreaShadow = false;
				chart.ForeColor = Color.Black;
				chart.Legend.Size = new Size(12, 12);
				chart.Legend.Border.ForeColor = Color.FromArgb(0, 0, 0, 0);
				chart.Legend.Border.Width = 1.0f;

				chart.Width = 560;
				chart.Height = 320;
				chart.ChartFormatAxisLabel += new Syncfusion.Windows.Forms.Chart.ChartFormatAxisLabelEventHandler(ChartControl_FormatSectionAxisLabel);
				chart.PrimaryXAxis.Font = axisFont;
				chart.PrimaryYAxis.Font = axisFont;

				chart.LegendPosition = ChartLegendPosition.Bottom;
				chart.PrimaryYAxis.Range = new Syncfusion.Windows.Forms.Chart.MinMaxInfo(0,110,10);
				chart.PrimaryXAxis.DrawGrid = false;
				chart.PrimaryYAxis.DrawGrid = true;

				System.Drawing.Color[] colors = new System.Drawing.Color[4];
				colors[0] = Color.FromArgb(151,31,31);
				colors[1] = Color.FromArgb(235,187,9);
				colors[2] = Color.FromArgb(1,114,137);
				colors[3] = Color.FromArgb(125,190,38);
	
				chart.Model.ColorModel.CustomColors = colors;
				chart.Model.ColorModel.Palette = Syncfusion.Windows.Forms.Chart.ChartColorPalette.Custom;

				// The comparison series is added first, so it takes the first palette color and
				// the current result takes the second.
				ChartSeries comparisonSeries = chart.Model.NewSeries(resultValues["DidiCompName"].ToString(),ChartSeriesType.Bar);
				comparisonSeries.Text = comparisonSeries.Name;
				comparisonSeries.PrepareStyle += new Syncfusion.Windows.Forms.Chart.ChartPrepareStyleInfoHandler(ChartControlSeries_PrepareStyle);
				for(int k=0; k<4; k++)
				{
					comparisonSeries.Points.Add(k, double.Parse(comparisonDefenseScores[k].ToString()));
				}
				chart.Series.Add (comparisonSeries);

				ChartSeries currentSeries = chart.Model.NewSeries(resultValues["DidiName"].ToString(),ChartSeriesType.Bar);
				currentSeries.Text = currentSeries.Name;
				currentSeries.PrepareStyle += new Syncfusion.Windows.Forms.Chart.ChartPrepareStyleInfoHandler(ChartControlSeries_PrepareStyle);
				for(int k=0; k<4; k++)
				{
					currentSeries.Points.Add(k, double.Parse(defenseScores[k].ToString()));
				}
				chart.Series.Add (currentSeries);

				chart.BackColor = Color.White;
				chart.ChartArea.BackColor = Color.White;
				chart.ChartInterior = new BrushInfo(Syncfusion.Drawing.GradientStyle.None, Color.White, Color.White);
				SaveChartToFile(chart,filename);
			}
			catch
			{
			}
		}
		#endregion

		#region misc. chart functions
		//----------------------------------------------------------------------
		private static void SaveChartToFile(Syncfusion.Windows.Forms.Chart.ChartControl chart, string filename)
		{
			// Any failure while drawing or saving is swallowed, which leaves no file and gives no
			// error to the caller.
			try
			{
				// The bitmap matches the control's size. A new bitmap starts transparent, so it is
				// filled white before the chart draws on it; otherwise, areas the chart leaves
				// uncovered would stay transparent in the PNG.
				using (Image myBitmap = new Bitmap(chart.Width, chart.Height))
				using (Graphics g = Graphics.FromImage(myBitmap))
				using (SolidBrush white = new SolidBrush(Color.White))
				{
					g.FillRectangle(white,0,0, chart.Width, chart.Height);
					chart.Draw(myBitmap);
					myBitmap.Save(filename, System.Drawing.Imaging.ImageFormat.Png);
				}
			}
			catch
			{
			}
		}
		
		//--------------------------------------------------------------------------
		protected void ChartControlSeries_PrepareStyle(object sender, ChartPrepareStyleInfoEventArgs args)
		{
			// Styling is applied only when the event is raised by a ChartSeries; any other sender
			// leaves the style untouched.
			ChartSeries series = sender as ChartSeries;
			if(series != null)
			{
				args.Style.TextColor = Color.Black;
				args.Style.TextOrientation = ChartTextOrientation.Horizontal;
				args.Style.DisplayShadow = false;
				args.Style.Border.Color = Color.FromArgb(80, 80, 80);
				args.Style.Border.DashStyle = DashStyle.Solid;
			}
		}
		//--------------------------------------------------------------------------
		private void ChartControl_FormatSectionAxisLabel(object sender, Syncfusion.Windows.Forms.Chart.ChartFormatAxisLabelEventArgs args)
		{
			// Only the primary horizontal axis is relabelled. Other axes keep their default labels
			// because Handled stays false for them.
			if(args.IsAxisPrimary && args.AxisOrientation == System.Windows.Forms.Orientation.Horizontal)
			{
				// The value is truncated to an int key. For example, 2.0 shows Section2's name,
				// while 4 or -1 show an empty label, so no stray category text appears.
				if(args.Value >= 0 && args.Value < 4)
				{
					args.Label = (string)chartItems[(int)args.Value];
				}
				else 
					args.Label = "";

				args.Handled = true;
			}
		}
		//--------------------------------------------------------------------------
		protected void ChartControlSeries_PrepareStyle2(object sender, ChartPrepareStyleInfoEventArgs args)
		{
			// Applies the same styling as ChartControlSeries_PrepareStyle, here to the stacked
			// maturity series.
			ChartSeries series = sender as ChartSeries;
			if(series != null)
			{
				args.Style.TextColor = Color.Black;
				args.Style.TextOrientation = ChartTextOrientation.Horizontal;
				args.Style.DisplayShadow = false;
				args.Style.Border.Color = Color.FromArgb(80, 80, 80);
				args.Style.Border.DashStyle = DashStyle.Solid;

			}
		}
		//--------------------------------------------------------------------------
		private void ChartControl_FormatRowAxisLabel(object sender, Syncfusion.Windows.Forms.Chart.ChartFormatAxisLabelEventArgs args)
		{
			// The axis is taken from the sender. If the sender is not a ChartAxis, axis is null,
			// and the resulting failure is caught below, leaving the default label.
			Syncfusion.Windows.Forms.Chart.ChartAxis axis = sender as Syncfusion.Windows.Forms.Chart.ChartAxis;

			// Only Y values from 0 to 1 are relabelled, matching the one or two rows. A value of
			// 0.5 would truncate to index 0.
			if (args.IsAxisPrimary && 
				args.AxisOrientation == System.Windows.Forms.Orientation.Vertical && 
				args.Value >=0 && args.Value <=1)
			{
				try{
				args.Label = axis.LabelsImpl.GetLabelAt((int)args.Value);
				args.Handled = true;
				}
				catch{}
			}
		}
		#endregion
	}

	//----------------------------------------------------------------------
	#region IChartAxisLabelModel implementation
	public class ChartAxisLabelModel : IChartAxisLabelModel
	{
		/// <summary>
		/// Keeps a reference to the caller's array, so later changes to that array change the
		/// labels.
		/// </summary>
		private string[] labels;

		public ChartAxisLabelModel(string[] labels)
		{
			this.labels = labels;
		}

		public int Count
		{ 
			// Count is the array length, and a null array throws here.
			get { return labels.GetLength(0); }
		}

		public string GetLabelAt(int index) 
		{ 
			// An index outside the array throws IndexOutOfRangeException, which the Y-axis label
			// handler catches.
			return labels[index]; 
		}
	}
	#endregion
												
}
