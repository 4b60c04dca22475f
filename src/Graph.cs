/*
 * A Windows Forms chart control exposed to COM. A host script calls its public methods to build
 * series of labelled values, pick chart types and colours, apply an XML appearance template and
 * save the chart as an image. Mouse releases on the chart are sent back to the host as LButtonUp
 * or RButtonUp events. InitializeComponent creates one chart area, one legend and one column
 * series, so series index 0 exists before any other call. Every other method addresses series by
 * zero-based index, and several of them return silently when that index is out of range.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Data;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Globalization;
using System.Runtime.InteropServices;
using System.IO;
using DNetHost;

namespace OxChart
{
	// définition de l'interface des méthodes et évènements du composant COM
	[Guid("E669DEBA-5B5E-4596-A998-6FAB483847EB"),ComVisible(true),InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IGraphCOMEvents
	{
		/// <summary>
		/// The DispId values fix the dispatch numbers the COM host uses for the two events. Graph
		/// names this interface in ComSourceInterfaces, so its LButtonUp and RButtonUp events are
		/// raised through these entries.
		/// </summary>
		[DispId(1)]
		void LButtonUp(int col, string lbl, string val, string serie);
		[DispId(2)]
		void RButtonUp(int col, string lbl, string val, string serie);
	}

	// Définition des évènements utilisateur
	[Serializable]
	[ComVisible(false)]//un délégué ne doit pas être visible par COM
	public delegate void GraphEventLButtonUp(int col, string lbl, string val, string serie);
	[Serializable]
	[ComVisible(false)]//un délégué ne doit pas être visible par COM
	public delegate void GraphEventRButtonUp(int col, string lbl, string val, string serie);
	
	// Classe exposée au COM
	[ProgId("OxChart.Graph"),Guid("80EC8F30-CCFF-4483-B242-AB1FB6F5D234")]
	[ComVisible(true)]
	// Les méthodes de la classe seront visibles mais pas les membres ni leur "value type"
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ComSourceInterfaces(typeof(IGraphCOMEvents))]
	public class Graph : BaseDNetControl, IObjectSafety
	{
		#region .net
		// ajouter ici les variables dont vous avez besoin pour votre programme
		private Chart chart1;
		private System.ComponentModel.IContainer components;/// conteneur requis pour .net	
		
		// IObjectSafety
		const int INTERFACESAFE_FOR_UNTRUSTED_CALLER = 0x00000001;
		const int INTERFACESAFE_FOR_UNTRUSTED_DATA  = 0x00000002;
		const int S_OK = 0x00000000;	
		#endregion

		public Graph()
		{
			// pour tout changement de code, voir la méthode InitializeComponent

		}

		#region Code généré par le Concepteur .NET
		/// <summary>
		/// The series refers to "ChartArea1" and "Legend1" by name, so those names must match the
		/// area and legend added here. The "#VAL" tooltip keyword shows each point's Y value. The
		/// name "Serie1" follows the same pattern AddSerie uses for unnamed series. The MouseUp
		/// handler wired here is the only source of the COM events.
		/// </summary>
		protected override void InitializeComponent()
		{
			this.chart1 = new System.Windows.Forms.DataVisualization.Charting.Chart();
			((System.ComponentModel.ISupportInitialize)(this.chart1)).BeginInit();
			this.SuspendLayout();
			// 
			// Chart1
			// 
			System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
			chartArea1.Name = "ChartArea1";
			this.chart1.ChartAreas.Add(chartArea1);
			this.chart1.Dock = System.Windows.Forms.DockStyle.Fill;
			System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
			legend1.Name = "Legend1";
			this.chart1.Legends.Add(legend1);
			this.chart1.Location = new System.Drawing.Point(0, 0);
			this.chart1.Name = "chart1";
			
			System.Windows.Forms.DataVisualization.Charting.Series series1 = new System.Windows.Forms.DataVisualization.Charting.Series();
			
			series1.ChartArea = "ChartArea1";
			series1.Legend = "Legend1";
			series1.Name = "Serie1";
			series1.ToolTip = "#VAL";
			series1.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Column;
			
			this.chart1.Series.Add(series1);
			this.chart1.Size = new System.Drawing.Size(544, 415);
			this.chart1.TabIndex = 0;
			this.chart1.Text = "chart1";
			this.chart1.MouseUp += new System.Windows.Forms.MouseEventHandler(chart_MouseUp);
			
			chartArea1.AxisX.MajorGrid.LineColor = Color.Gray;
			chartArea1.AxisX.MajorGrid.LineDashStyle = ChartDashStyle.Dot;			
			chartArea1.AxisY.MajorGrid.LineColor = Color.Gray;
			chartArea1.AxisY.MajorGrid.LineDashStyle = ChartDashStyle.Dot;
			
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.chart1);
			this.Name = "Graph";
			((System.ComponentModel.ISupportInitialize)(this.chart1)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#region Implémentation des méthodes et propriétés de l'interface des méthodes du composant COM

		/// <summary>
		/// Only the first title is ever touched: the first call adds it and later calls replace its
		/// text, so repeated calls never stack titles.
		/// </summary>
		public void SetTitle(string title)
		{
			if (chart1.Titles.Count==0)
				chart1.Titles.Add(title);
			else
				chart1.Titles[0].Text = title;
		}
		
		/// <summary>
		/// The label is used both as the axis label and as the legend text. Points are appended, so
		/// a new point's index equals the series' previous point count; SetPointColor and the click
		/// events use that index.
		/// </summary>
		public void AddValue(int serie, string label, double value)
		{
			if (serie<0 || serie>=chart1.Series.Count)
				return;
			DataPoint dp = new DataPoint();
			dp.AxisLabel = label;
			dp.LegendText = label;
			dp.YValues[0] = value;
			chart1.Series[serie].Points.Add(dp);
		}
		
		/// <summary>
		/// With one series present, an unnamed new series is called "Serie2" (Count 1 plus 1).
		/// </summary>
		public void AddSerie(string name, string color)
		{
			Series serie = new Series();
			if (string.IsNullOrEmpty(name))
				serie.Name = "Serie" + (chart1.Series.Count + 1);
			else
				serie.Name = name;
			chart1.Series.Add(serie);
			
			// Count-1 is the index of the series just appended.
			if (!string.IsNullOrEmpty(color))
				SetSerieColor(chart1.Series.Count-1, color);
		}

		public void RenameSerie(int serie, string newName)
		{
			if (serie<0 || serie>=chart1.Series.Count)
				return;
			chart1.Series[serie].Name = newName;
		}
		
		/// <summary>
		/// FindColor turns the colour string into a Color; see its parsing rules.
		/// </summary>
		public void SetSerieColor(int serie, string color)
		{
			if (serie<0 || serie>=chart1.Series.Count)
				return;
			Color col = FindColor(color);
			chart1.Series[serie].Color = col;
		}

		public void SetPointColor(int serie, int point, string color)
		{
			if (serie<0 || serie>=chart1.Series.Count)
				return;
			if (point<0 || point>=chart1.Series[serie].Points.Count)
				return;
			Color col = FindColor(color);
			chart1.Series[serie].Points[point].Color = col;
		}
		
		/// <summary>
		/// The type is either a number or a case-insensitive name. A number from 0 to the value of
		/// Pyramid is cast directly to the enum, and any other number gives Column. An unknown or
		/// null name also gives Column.
		/// </summary>
		public void SetSerieType(int serie, string type, int _3d)
		{
			SeriesChartType finalType;
			
			int val = -1;
			if (int.TryParse(type, out val))
			{
				// For example, "-3" parses as a number but fails this range check, so the series
				// becomes Column.
				if(val >= 0 && val <= (int)SeriesChartType.Pyramid)
					finalType = (SeriesChartType)val;
				else
					finalType = SeriesChartType.Column;
			}
			else
			{
				switch((type ?? "").ToLowerInvariant())
				{
					case "point": finalType = SeriesChartType.Point; break;
					case "fastpoint": finalType = SeriesChartType.FastPoint; break;
					case "bubble": finalType = SeriesChartType.Bubble; break;
					case "line": finalType = SeriesChartType.Line; break;
					case "spline": finalType = SeriesChartType.Spline; break;
					case "stepline": finalType = SeriesChartType.StepLine; break;
					case "fastline": finalType = SeriesChartType.FastLine; break;
					case "bar": finalType = SeriesChartType.Bar; break;
					case "stackedbar": finalType = SeriesChartType.StackedBar; break;
					case "stackedbar100": finalType = SeriesChartType.StackedBar100; break;
					case "column": finalType = SeriesChartType.Column; break;
					case "stackedcolumn": finalType = SeriesChartType.StackedColumn; break;
					case "stackedcolumn100": finalType = SeriesChartType.StackedColumn100; break;
					case "area": finalType = SeriesChartType.Area; break;
					case "splinearea": finalType = SeriesChartType.SplineArea; break;
					case "stackedarea": finalType = SeriesChartType.StackedArea; break;
					case "stackedarea100": finalType = SeriesChartType.StackedArea100; break;
					case "pie": finalType = SeriesChartType.Pie; break;
					case "doughnut": finalType = SeriesChartType.Doughnut; break;
					case "stock": finalType = SeriesChartType.Stock; break;
					case "candlestick": finalType = SeriesChartType.Candlestick; break;
					case "range": finalType = SeriesChartType.Range; break;
					case "splinerange": finalType = SeriesChartType.SplineRange; break;
					case "rangebar": finalType = SeriesChartType.RangeBar; break;
					case "rangecolumn": finalType = SeriesChartType.RangeColumn; break;
					case "radar": finalType = SeriesChartType.Radar; break;
					case "polar": finalType = SeriesChartType.Polar; break;
					case "errorbar": finalType = SeriesChartType.ErrorBar; break;
					case "boxplot": finalType = SeriesChartType.BoxPlot; break;
					case "renko": finalType = SeriesChartType.Renko; break;
					case "threelinebreak": finalType = SeriesChartType.ThreeLineBreak; break;
					case "kagi": finalType = SeriesChartType.Kagi; break;
					case "pointandfigure": finalType = SeriesChartType.PointAndFigure; break;
					case "funnel": finalType = SeriesChartType.Funnel; break;
					case "pyramid": finalType = SeriesChartType.Pyramid; break;
					default: finalType = SeriesChartType.Column; break;
				}
			}
			
			// A serie of -1 applies the type to every series; any other value is used directly as
			// an index.
			if (serie==-1)
			{
				foreach(Series s in chart1.Series)
					s.ChartType = finalType;
			}
			else
				chart1.Series[serie].ChartType = finalType;
			
			// 3D is switched on the first chart area, so it affects every series drawn there; any
			// nonzero _3d enables it.
			chart1.ChartAreas[0].Area3DStyle.Enable3D = (_3d != 0);
		}
		
		/// <summary>
		/// A serie of -1 clears the points of every series but keeps the series themselves with
		/// their names, colours and types.
		/// </summary>
		public void ClearValues(int serie)
		{
			if (serie==-1)
			{
				foreach(Series s in chart1.Series)
				{
					s.Points.Clear();
				}
			}
			else
				chart1.Series[serie].Points.Clear();
		}

		public void DeleteSerie(int serie)
		{
			if (serie<0 || serie>=chart1.Series.Count)
				return;
			// RemoveAt shifts later series down by one, so the series at index 2 is at index 1
			// afterwards.
			chart1.Series.RemoveAt(serie);
		}
		
		public void SaveImage(string fileName, string format)
		{
			ChartImageFormat theFormat;
			// "jpg" and "jpeg" both give Jpeg; any unrecognised format falls back to Bmp.
			switch (format.ToLower())
			{
				case "jpeg": case "jpg":
					theFormat = ChartImageFormat.Jpeg;
					break;
				case "png":
					theFormat = ChartImageFormat.Png;
					break;
				case "tiff":
					theFormat = ChartImageFormat.Tiff;
					break;
				case "gif":
					theFormat = ChartImageFormat.Gif;
					break;
				case "emf":
					theFormat = ChartImageFormat.Emf;
					break;
				default:
					theFormat = ChartImageFormat.Bmp;
					break;
			}
			// appelé par le script d'une page, le contrôle n'écrit que dans son dossier des images
			string folder = Path.GetFullPath(Path.Combine(Path.GetTempPath(), "OxChart")) + Path.DirectorySeparatorChar;
			// GetFullPath resolves ".." segments, and Path.Combine returns a rooted fileName
			// unchanged. For example, "..\x.png" resolves outside the OxChart folder and fails the
			// prefix test, which throws. The trailing separator on folder stops a sibling such as
			// "OxChart2" from matching the prefix.
			string fullName = Path.GetFullPath(Path.Combine(folder, fileName));
			if (!fullName.StartsWith(folder, StringComparison.Ordinal))
				throw new UnauthorizedAccessException(fileName);
			// CreateDirectory does nothing if the folder already exists; it is needed before the
			// first save.
			Directory.CreateDirectory(folder);
			chart1.SaveImage(fullName, theFormat);
		}

		// Sauvegarde ou applique les propriétés (création d'un styles)
		public void SetProperties(string xmlProperties)
		{
			XmlDocument doc = new XmlDocument();
			// With no resolver, external resources referenced by the XML are not fetched while it
			// is parsed.
			doc.XmlResolver = null;
			doc.LoadXml(xmlProperties);
			// The input must have a Properties root with a template child, whose inner XML is
			// chart serializer content; without that node the call changes nothing.
			XmlNode node = doc.SelectSingleNode("/Properties/template");
			if (node != null)
			{
				chart1.Serializer.Format = System.Windows.Forms.DataVisualization.Charting.SerializationFormat.Xml;
				// Appearance content alone leaves out titles, chart areas, legends and chart
				// types, so the patterns appended below add them to the loaded properties.
				chart1.Serializer.Content = SerializationContents.Appearance;
				chart1.Serializer.SerializableContent +=	",Title.*,*.Enabled,*.Title,ChartArea.*,*.LabelsAutoFit*,Legend.*,*.ChartType";
				// repasser par l'intermédiraire d'un flux texte est une vile necessité à
				// cause de l'encodage des caractères, problème de culture
				chart1.Serializer.Load(XmlReader.Create(new StringReader(node.InnerXml)));
			}
		}	
		
		// juste pour le test
		public void LoadSampleData(int i)
		{
			// The samples append to whatever points already exist and never clear them; any other
			// value of i below 0 adds nothing.
			if (i==0)
			{
				SetTitle("Composition air sec");
				AddValue(0, "Diazote", 78.08);
				AddValue(0, "Dioxygène", 20.95);
				AddValue(0, "Argon", 0.93);
				AddValue(0, "CO2", 0.04);
				AddValue(0, "Autres", 0.002);
				SetSerieType(0, "pie", 0);
			}
			if (i>=1)
			{
				// température variables
				SetTitle("Températures annuelles à Nice");
				AddValue(0, "Janvier", 4);
				AddValue(0, "Février", 4);
				AddValue(0, "Mars", 6);
				AddValue(0, "Avril", 9);
				AddValue(0, "Mai", 13);
				AddValue(0, "Juin", 16);
				AddValue(0, "Juillet", 19);
				AddValue(0, "Août", 19);
				AddValue(0, "Septembre", 15);
				AddValue(0, "Octobre", 12);
				AddValue(0, "Novembre", 8);
				AddValue(0, "Décembre", 5);
				RenameSerie(0, "Températures min.");
			}
			// AddValue(1, ...) reaches the new series only when exactly one series existed before
			// AddSerie.
			if (i==2)
			{
				AddSerie("Températures max.", "red");
				AddValue(1, "Janvier", 13);
				AddValue(1, "Février", 14);
				AddValue(1, "Mars", 16);
				AddValue(1, "Avril", 17);
				AddValue(1, "Mai", 21);
				AddValue(1, "Juin", 25);
				AddValue(1, "Juillet", 27);
				AddValue(1, "Août", 28);
				AddValue(1, "Septembre", 25);
				AddValue(1, "Octobre", 21);
				AddValue(1, "Novembre", 17);
				AddValue(1, "Décembre", 14);
			}
		}
		
		/// <summary>
		/// A "#rrggbb" string is read as three hex byte pairs at positions 1, 3 and 5, so "#FF8000"
		/// gives r 255, g 128, b 0. Characters after the seventh are ignored. Any other string goes
		/// to Color.FromName, which returns a colour with all ARGB components at zero for an
		/// unknown name.
		/// </summary>
		private Color FindColor(string color)
		{
			// traitement des couleur hexadécimales provenant souvent du html
			if (color.StartsWith("#")) // from web
			{
				byte r = byte.Parse(color.Substring(1,2), NumberStyles.HexNumber);
				byte g = byte.Parse(color.Substring(3,2), NumberStyles.HexNumber);
				byte b = byte.Parse(color.Substring(5,2), NumberStyles.HexNumber);
				return Color.FromArgb(r, g, b);
			}
			else
			{
				return Color.FromName(color);
			}
		}

		#region IObjectSafety Membres

		int IObjectSafety.GetInterfaceSafetyOptions(ref Guid riid, out int pdwSupportedOptions, out int pdwEnabledOptions)
		{
			// Both flags are reported as supported and enabled for every interface id; riid is not
			// examined.
			pdwSupportedOptions = INTERFACESAFE_FOR_UNTRUSTED_CALLER | INTERFACESAFE_FOR_UNTRUSTED_DATA;
			pdwEnabledOptions = INTERFACESAFE_FOR_UNTRUSTED_CALLER | INTERFACESAFE_FOR_UNTRUSTED_DATA;
			return S_OK;
		}

		int IObjectSafety.SetInterfaceSafetyOptions(ref Guid riid, int dwOptionSetMask, int dwEnabledOptions)
		{
			// The requested options are not stored; success is returned for any mask.
			return S_OK;
		}

		#endregion


		#endregion

		#region Code du Dispose
		/// <summary>
		/// Libérer les ressources utilisées.
		/// </summary>
		protected override void Dispose( bool disposing)
		{
			if (disposing)
			{ 
				if (components!=null)
					components.Dispose();
			}
			// The base Dispose runs whether or not disposing is true.
			base.Dispose(disposing);
		}
		#endregion		
		
		#region Les délégués et méthodes déclenchant les évênements
		/// <summary>
		/// Both events are raised from chart_MouseUp through OnLButtonUp and OnRButtonUp.
		/// </summary>
		[Category("Action")]
		public event GraphEventLButtonUp LButtonUp;
		[Category("Action")]
		public event GraphEventRButtonUp RButtonUp;
		// Méthodes déclenchant les évènements
		protected virtual void OnLButtonUp(int col, string lbl, string val, string serie)
		{
			// With no handler attached, nothing is raised.
			if (LButtonUp != null)
				LButtonUp(col, lbl, val, serie);
		}

		protected virtual void OnRButtonUp(int col, string lbl, string val, string serie)
		{
			if (RButtonUp != null)
				RButtonUp(col, lbl, val, serie);
		}
		
		protected virtual void chart_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The hit test uses the mouse coordinates relative to the chart.
			HitTestResult result = chart1.HitTest(e.X, e.Y);
			if (result.ChartElementType == ChartElementType.DataPoint)
			{
            	DataPoint point = (DataPoint)result.Object;
            	string lbl = point.AxisLabel;
            	// ToString uses the current culture, so 78.08 may be sent as "78,08".
            	string val = point.YValues[0].ToString();
				// Every button other than the right one, including the middle button, is reported
				// as LButtonUp.
				if (e.Button == MouseButtons.Right) //MouseButtons.Left and MouseButtons.Right
					OnRButtonUp(result.PointIndex, lbl, val, result.Series.Name);
				else
					OnLButtonUp(result.PointIndex, lbl, val, result.Series.Name);
        	}
        	else
        	{
        		// A release off any data point reports point index -1 and empty strings.
        		if (e.Button == MouseButtons.Right) //MouseButtons.Left and MouseButtons.Right
					OnRButtonUp(-1, "", "", "");
				else
					OnLButtonUp(-1, "", "", "");
        	}
		}
	}
		#endregion
}
