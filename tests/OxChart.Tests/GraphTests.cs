/*
 * Exercises Graph through its public calls and checks the result on the Chart it holds as its
 * first child control. Two helpers locate columns through Chart.HitTest, and a subclass drives the
 * protected mouse-up handler directly, so the click and image tests need no window or real input.
 * Other tests cover series editing, colours, chart types, sample data, image saving, XML templates
 * and the COM safety answer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using DNetHost;
using OxChart;
using Xunit;

namespace OxChart.Tests
{
	// Le graphique tel qu'un conteneur l'utilise : création, puis ses méthodes publiques
	public class GraphTests
	{
		private static Chart ChartOf(Graph graph)
		{
			// Assumes the chart is the graph's first child control; the cast throws if it is
			// anything else.
			return (Chart)graph.Controls[0];
		}

		// milieu de la première colonne de cette série trouvée ligne par ligne depuis le haut
		private static Point ColumnOf(Chart chart, int serie)
		{
			// Scans every second pixel, top row first, so the first hit is the top edge of the
			// tallest column of that series, or near it.
			for (int y = 0; y < chart.Height; y += 2)
				for (int x = 0; x < chart.Width; x += 2)
					if (chart.HitTest(x, y).Series == chart.Series[serie])
					{
						int bottom = y;
						// Walks down one pixel at a time to the column's last row, so the returned
						// point is its vertical middle, away from the zero axis line drawn at one
						// edge.
						while (chart.HitTest(x, bottom + 1).Series == chart.Series[serie])
							bottom++;
						return new Point(x, (y + bottom) / 2);
					}
			throw new InvalidOperationException("aucune colonne");
		}

		// graphique dont le test déclenche lui-même les clics
		private class ClickedGraph : Graph
		{
			public void MouseUpAt(MouseButtons button, Point at)
			{
				// Click count 1 and wheel delta 0 are the only extra arguments the handler
				// receives.
				chart_MouseUp(this, new MouseEventArgs(button, 1, at.X, at.Y, 0));
			}
		}

		[Fact]
		public void NewGraphHoldsOneDockedColumnSeries()
		{
			// A new Graph already holds one series, one chart area and one legend, so series
			// indices start with Serie1 at 0.
			Chart chart = ChartOf(new Graph());
			Assert.Equal(DockStyle.Fill, chart.Dock);
			Series serie = Assert.Single(chart.Series);
			Assert.Equal("Serie1", serie.Name);
			Assert.Equal(SeriesChartType.Column, serie.ChartType);
			Assert.Equal("ChartArea1", serie.ChartArea);
			Assert.Equal("Legend1", serie.Legend);
			Assert.Equal("ChartArea1", Assert.Single(chart.ChartAreas).Name);
			Assert.Equal("Legend1", Assert.Single(chart.Legends).Name);
		}

		[Fact]
		public void SetTitleSetsThenReplacesTheTitle()
		{
			Graph graph = new Graph();
			graph.SetTitle("Ventes");
			Assert.Equal("Ventes", ChartOf(graph).Titles[0].Text);
			graph.SetTitle("Achats");
			Assert.Equal("Achats", Assert.Single(ChartOf(graph).Titles).Text);
		}

		[Fact]
		public void SeriesAndValues()
		{
			Graph graph = new Graph();
			Chart chart = ChartOf(graph);
			graph.AddSerie("Recettes", null);
			// An empty name gives "Serie" plus the new series' position, here 3.
			graph.AddSerie("", "");
			graph.AddSerie("Dépenses", "Green");
			Assert.Equal(new[] { "Serie1", "Recettes", "Serie3", "Dépenses" }, chart.Series.Select(s => s.Name));
			Assert.Equal(Color.Green, chart.Series[3].Color);

			graph.AddValue(1, "Lundi", 12.5);
			// Index 4 is past the last series and -1 names none; the asserts below check only that
			// series 0 and 1 received nothing from these two calls.
			graph.AddValue(4, "Mardi", 3);
			graph.AddValue(-1, "Mardi", 3);
			DataPoint point = Assert.Single(chart.Series[1].Points);
			Assert.Equal("Lundi", point.AxisLabel);
			Assert.Equal(12.5, point.YValues[0]);
			Assert.Empty(chart.Series[0].Points);

			graph.RenameSerie(1, "Ventes");
			Assert.Equal("Ventes", chart.Series[1].Name);
			// Deleting series 0 shifts the rest down, so "Ventes" moves to index 0.
			graph.DeleteSerie(0);
			Assert.Equal("Ventes", chart.Series[0].Name);
			Assert.Equal(3, chart.Series.Count);

			graph.AddValue(1, "Lundi", 1);
			graph.ClearValues(0);
			Assert.Empty(chart.Series[0].Points);
			Assert.Single(chart.Series[1].Points);
			graph.AddValue(0, "Lundi", 1);
			// -1 clears every series, unlike AddValue, where it added nothing to series 0 or 1.
			graph.ClearValues(-1);
			Assert.All(chart.Series, s => Assert.Empty(s.Points));
		}

		[Fact]
		public void ColoursByNameAndByHexadecimal()
		{
			Graph graph = new Graph();
			Chart chart = ChartOf(graph);
			graph.SetSerieColor(0, "#1A2B3C");
			Assert.Equal(Color.FromArgb(0x1A, 0x2B, 0x3C), chart.Series[0].Color);
			graph.AddValue(0, "a", 1);
			graph.AddValue(0, "b", 2);
			graph.SetPointColor(0, 1, "Blue");
			Assert.Equal(Color.Blue, chart.Series[0].Points[1].Color);
			// A point without its own colour keeps Color.Empty, and the stub Chart then paints it
			// in its series colour.
			Assert.True(chart.Series[0].Points[0].Color.IsEmpty);
		}

		[Fact]
		public void SetSerieTypeByNameAndByNumber()
		{
			Graph graph = new Graph();
			Chart chart = ChartOf(graph);
			graph.AddSerie("B", null);
			// The third argument turns 3D on for the first chart area when 1 and off when 0.
			graph.SetSerieType(1, "StackedArea", 1);
			Assert.Equal(SeriesChartType.StackedArea, chart.Series[1].ChartType);
			Assert.Equal(SeriesChartType.Column, chart.Series[0].ChartType);
			Assert.True(chart.ChartAreas[0].Area3DStyle.Enable3D);

			// Numeric text is read as an enum value: Pie is member 17 of SeriesChartType.
			graph.SetSerieType(1, "17", 0);
			Assert.Equal(SeriesChartType.Pie, chart.Series[1].ChartType);
			Assert.False(chart.ChartAreas[0].Area3DStyle.Enable3D);
			// 35 lies past Pyramid, the last member at 34, and ends as Column; the final assert
			// shows only that Column holds after both unknown names.
			graph.SetSerieType(1, "35", 0);
			Assert.Equal(SeriesChartType.Column, chart.Series[1].ChartType);
			graph.SetSerieType(1, "line", 0);
			graph.SetSerieType(1, "camembert", 0);
			Assert.Equal(SeriesChartType.Column, chart.Series[1].ChartType);

			graph.SetSerieType(-1, "Radar", 0);
			Assert.All(chart.Series, s => Assert.Equal(SeriesChartType.Radar, s.ChartType));
		}

		[Theory]
		[InlineData(0, "Composition air sec", new[] { "Serie1" }, new[] { 5 })]
		[InlineData(1, "Températures annuelles à Nice", new[] { "Températures min." }, new[] { 12 })]
		[InlineData(2, "Températures annuelles à Nice", new[] { "Températures min.", "Températures max." }, new[] { 12, 12 })]
		public void LoadSampleData(int sample, string title, string[] names, int[] counts)
		{
			Graph graph = new Graph();
			Chart chart = ChartOf(graph);
			graph.LoadSampleData(sample);
			Assert.Equal(title, chart.Titles[0].Text);
			Assert.Equal(names, chart.Series.Select(s => s.Name));
			Assert.Equal(counts, chart.Series.Select(s => s.Points.Count));
			// Only sample 0 is drawn as a pie.
			Assert.Equal(sample == 0, chart.Series[0].ChartType == SeriesChartType.Pie);
		}

		[Fact]
		public void SaveImageDrawsTheColumnsInTheChosenFormat()
		{
			Graph graph = new Graph();
			Chart chart = ChartOf(graph);
			graph.AddSerie("Pertes", "#204060");
			graph.SetSerieColor(0, "Gold");
			graph.AddValue(0, "a", 3);
			graph.AddValue(1, "a", -2);
			// le contrôle écrit dans son dossier des images, et nulle part ailleurs
			string folder = Path.Combine(Path.GetTempPath(), "OxChart"), outside = Path.Combine(Path.GetTempPath(), "dehors.png");
			string png = Path.Combine(folder, "graphique.png"), bmp = Path.Combine(folder, "graphique.bmp");
			File.Delete(outside);
			// A path outside the temp OxChart folder throws and leaves no file behind.
			Assert.Throws<UnauthorizedAccessException>(() => graph.SaveImage(outside, "png"));
			Assert.False(File.Exists(outside));
			// The bare file name lands in that folder, which is where the png path read below
			// points.
			graph.SaveImage("graphique.png", "png");
			// An unknown format name still produces a BMP, as the "BM" header check shows.
			graph.SaveImage(bmp, "inconnu");
			Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(png).Take(4));
			Assert.Equal(new byte[] { (byte)'B', (byte)'M' }, File.ReadAllBytes(bmp).Take(2));
			using (Bitmap image = new Bitmap(png))
			{
				// The saved image has the chart's size, so HitTest coordinates are valid pixel
				// positions in it; the negative value of series 1 hangs below the zero line.
				Point gold = ColumnOf(chart, 0), loss = ColumnOf(chart, 1);
				Assert.Equal(Color.Gold.ToArgb(), image.GetPixel(gold.X, gold.Y).ToArgb());
				Assert.Equal(Color.FromArgb(0x20, 0x40, 0x60).ToArgb(), image.GetPixel(loss.X, loss.Y).ToArgb());
			}
		}

		[Fact]
		public void ClicksRaiseButtonUpEvents()
		{
			ClickedGraph graph = new ClickedGraph();
			graph.AddValue(0, "Lundi", 4);
			graph.AddValue(0, "Mardi", 7);
			List<string> raised = new List<string>();
			graph.LButtonUp += (col, lbl, val, serie) => raised.Add(string.Join("|", "L", col, lbl, val, serie));
			graph.RButtonUp += (col, lbl, val, serie) => raised.Add(string.Join("|", "R", col, lbl, val, serie));
			// la plus haute colonne, celle de mardi, est la première trouvée
			Point mardi = ColumnOf(ChartOf(graph), 0);
			graph.MouseUpAt(MouseButtons.Left, mardi);
			graph.MouseUpAt(MouseButtons.Right, mardi);
			graph.MouseUpAt(MouseButtons.Left, Point.Empty);
			// The events carry point index, label, value as text and series name; a click on
			// nothing gives -1 and empty or null strings, which string.Join renders alike.
			Assert.Equal(new[] { "L|1|Mardi|7|Serie1", "R|1|Mardi|7|Serie1", "L|-1|||" }, raised);
		}

		[Fact]
		public void SetPropertiesAppliesTheTemplate()
		{
			Graph graph = new Graph();
			Chart chart = ChartOf(graph);
			graph.SetTitle("Ancien");
			Color back = chart.BackColor;
			// Without a template element the XML changes nothing visible here.
			graph.SetProperties("<Properties><style BackColor='Red'/></Properties>");
			Assert.Equal(back, chart.BackColor);

			graph.SetProperties("<Properties><template><Chart BackColor='#102030'><Titles><Title Text='Nouveau'/></Titles>"
				+ "<Series><Series Name='Autre' ChartType='Bar' Color='Red'/><Series Color='Blue'/></Series></Chart></template></Properties>");
			// ToArgb compares channel values only, since Color equality also compares whether a
			// colour is named.
			Assert.Equal(Color.FromArgb(0x10, 0x20, 0x30).ToArgb(), chart.BackColor.ToArgb());
			Assert.Equal("Nouveau", chart.Titles[0].Text);
			Assert.Equal(SeriesChartType.Bar, chart.Series[0].ChartType);
			Assert.Equal(Color.Red.ToArgb(), chart.Series[0].Color.ToArgb());
			// The template's Name attribute is not applied while its colour and type are, and the
			// second Series element creates a new series.
			Assert.Equal("Serie1", chart.Series[0].Name);
			Assert.Equal(Color.Blue, chart.Series[1].Color);
		}

		[Fact]
		public void ObjectSafetyAnswersSafeForScripting()
		{
			IObjectSafety safety = new Graph();
			Guid iid = Guid.Empty;
			int supported, enabled;
			// 0 is S_OK; 3 sets the two lowest option bits, both supported and enabled, even for
			// the empty interface id.
			Assert.Equal(0, safety.GetInterfaceSafetyOptions(ref iid, out supported, out enabled));
			Assert.Equal(3, supported);
			Assert.Equal(3, enabled);
		}
	}
}
