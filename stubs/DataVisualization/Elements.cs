// Remplaçant du contrôle graphique du .NET Framework (System.Windows.Forms.DataVisualization),
// dont la version Mono n'est qu'une coquille vide : les éléments du graphique, avec les seuls
// membres qu'OxChart utilise.
using System.Collections.ObjectModel;
using System.Drawing;

namespace System.Windows.Forms.DataVisualization.Charting
{
	public enum SeriesChartType
	{
		Point, FastPoint, Bubble, Line, Spline, StepLine, FastLine, Bar, StackedBar, StackedBar100,
		Column, StackedColumn, StackedColumn100, Area, SplineArea, StackedArea, StackedArea100,
		Pie, Doughnut, Stock, Candlestick, Range, SplineRange, RangeBar, RangeColumn, Radar, Polar,
		ErrorBar, BoxPlot, Renko, ThreeLineBreak, Kagi, PointAndFigure, Funnel, Pyramid
	}

	public enum ChartDashStyle { NotSet, Dash, DashDot, DashDotDot, Dot, Solid }

	/// <summary>
	/// This stub's ChartImageFormat stops at Emf, while the library's enum also has EmfDual and
	/// EmfPlus.
	/// </summary>
	public enum ChartImageFormat { Jpeg, Png, Bmp, Tiff, Gif, Emf }

	public enum SerializationFormat { Xml, Binary }

	[Flags]
	public enum SerializationContents { Default = 1, Data = 2, Appearance = 4, All = Default | Data | Appearance }

	/// <summary>
	/// This stub has only two element kinds, while the library's enum also lists titles, axes,
	/// legend items and more, so HitTest here reports only DataPoint or Nothing.
	/// </summary>
	public enum ChartElementType { Nothing, DataPoint }

	public class Title
	{
		public string Text { get; set; }
	}

	public class Legend
	{
		public string Name { get; set; }
	}

	public class Grid
	{
		public Color LineColor { get; set; }
		public ChartDashStyle LineDashStyle { get; set; }
	}

	public class Axis
	{
		private Grid majorGrid = new Grid();

		public Grid MajorGrid { get { return majorGrid; } }
	}

	public class ChartArea3DStyle
	{
		public bool Enable3D { get; set; }
	}

	public class ChartArea
	{
		private Axis axisX = new Axis();
		private Axis axisY = new Axis();
		private ChartArea3DStyle area3DStyle = new ChartArea3DStyle();

		public string Name { get; set; }
		public Axis AxisX { get { return axisX; } }
		public Axis AxisY { get { return axisY; } }
		public ChartArea3DStyle Area3DStyle { get { return area3DStyle; } }
	}

	public class DataPoint
	{
		// un seul Y par point : celui des colonnes
		private double[] yValues = new double[1];

		public string AxisLabel { get; set; }
		public string LegendText { get; set; }
		public double[] YValues { get { return yValues; } }
		public Color Color { get; set; }
	}

	public class Series
	{
		private Collection<DataPoint> points = new Collection<DataPoint>();

		public Series()
		{
			ChartType = SeriesChartType.Column;
		}

		public string Name { get; set; }
		public string ChartArea { get; set; }
		public string Legend { get; set; }
		public string ToolTip { get; set; }
		public SeriesChartType ChartType { get; set; }
		public Color Color { get; set; }
		public Collection<DataPoint> Points { get { return points; } }
	}

	public class HitTestResult
	{
		public ChartElementType ChartElementType { get; set; }
		public object Object { get; set; }
		public int PointIndex { get; set; }
		public Series Series { get; set; }
	}
}
