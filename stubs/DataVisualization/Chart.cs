// Remplaçant du contrôle graphique du .NET Framework (System.Windows.Forms.DataVisualization),
// dont la version Mono n'est qu'une coquille vide : le contrôle et ce qu'il contient.
// Son rendu reste simple : titre, légende, et chaque série en colonnes quel que soit son type
// (la 3D, les grilles et les bulles d'aide sont gardées mais pas dessinées).
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;

namespace System.Windows.Forms.DataVisualization.Charting
{
	public class TitleCollection : Collection<Title>
	{
		// ajoute un titre affichant ce texte
		public Title Add(string text)
		{
			Title title = new Title();
			title.Text = text;
			Add(title);
			return title;
		}
	}

	public class Chart : Control, ISupportInitialize
	{
		private Collection<ChartArea> chartAreas = new Collection<ChartArea>();
		private Collection<Legend> legends = new Collection<Legend>();
		private Collection<Series> series = new Collection<Series>();
		private TitleCollection titles = new TitleCollection();
		private ChartSerializer serializer;
		// couleurs des séries dont la couleur n'est pas fixée
		private static readonly Color[] palette = { Color.SteelBlue, Color.DarkOrange, Color.SeaGreen, Color.Firebrick, Color.MediumPurple, Color.Goldenrod };

		public Chart()
		{
			serializer = new ChartSerializer(this);
			BackColor = Color.White;
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
		}

		public Collection<ChartArea> ChartAreas { get { return chartAreas; } }
		public Collection<Legend> Legends { get { return legends; } }
		public Collection<Series> Series { get { return series; } }
		public TitleCollection Titles { get { return titles; } }
		public ChartSerializer Serializer { get { return serializer; } }

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		public void SaveImage(string imageFileName, ChartImageFormat format)
		{
			using (Bitmap bitmap = new Bitmap(Width, Height))
			{
				using (Graphics graphics = Graphics.FromImage(bitmap))
					Draw(graphics);
				// ImageFormat a une propriété du nom de chaque format
				bitmap.Save(imageFileName, (ImageFormat)typeof(ImageFormat).GetProperty(format.ToString()).GetValue(null, null));
			}
		}

		public HitTestResult HitTest(int x, int y)
		{
			HitTestResult result = new HitTestResult();
			EachColumn(PlotArea(), delegate(Rectangle column, Rectangle group, Series serie, int index)
			{
				if (column.Contains(x, y))
				{
					result.ChartElementType = ChartElementType.DataPoint;
					result.Object = serie.Points[index];
					result.PointIndex = index;
					result.Series = serie;
				}
			});
			return result;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Draw(e.Graphics);
			base.OnPaint(e);
		}

		private Color SerieColor(Series serie)
		{
			return serie.Color.IsEmpty ? palette[series.IndexOf(serie) % palette.Length] : serie.Color;
		}

		// largeur de la légende, à droite du graphique
		private int LegendWidth()
		{
			int width = 0;
			foreach (Series serie in series)
				width = Math.Max(width, TextRenderer.MeasureText(serie.Name ?? "", Font).Width);
			return width + 3 * Font.Height;
		}

		// zone des colonnes : sous le titre, à gauche de la légende, au-dessus des libellés
		private Rectangle PlotArea()
		{
			int line = Font.Height;
			return Rectangle.FromLTRB(line, (titles.Count > 0 ? 3 : 1) * line, Width - LegendWidth(), Height - 2 * line);
		}

		// dispose les colonnes dans la zone plot, groupées par indice de point, de zéro à la plus grande valeur :
		// action reçoit la colonne, son groupe, sa série et l'indice du point ; rend la hauteur du zéro
		private int EachColumn(Rectangle plot, Action<Rectangle, Rectangle, Series, int> action)
		{
			int groups = 0;
			double max = 0, min = 0;
			foreach (Series serie in series)
			{
				groups = Math.Max(groups, serie.Points.Count);
				foreach (DataPoint point in serie.Points)
				{
					max = Math.Max(max, point.YValues[0]);
					min = Math.Min(min, point.YValues[0]);
				}
			}
			double scale = plot.Height / (max > min ? max - min : 1);
			float zero = plot.Top + (float)(max * scale);
			float groupWidth = (float)plot.Width / Math.Max(groups, 1);
			float width = groupWidth * 0.8f / Math.Max(series.Count, 1);
			for (int index = 0; index < groups; index++)
			{
				Rectangle group = Rectangle.Round(new RectangleF(plot.Left + index * groupWidth, plot.Top, groupWidth, plot.Height));
				for (int n = 0; n < series.Count; n++)
				{
					if (index >= series[n].Points.Count)
						continue;
					float height = (float)(series[n].Points[index].YValues[0] * scale);
					RectangleF column = new RectangleF(group.Left + groupWidth * 0.1f + n * width, Math.Min(zero, zero - height), width, Math.Abs(height));
					action(Rectangle.Round(column), group, series[n], index);
				}
			}
			return (int)Math.Round(zero);
		}

		private void Draw(Graphics graphics)
		{
			graphics.Clear(BackColor);
			int line = Font.Height;
			Rectangle plot = PlotArea();
			using (Brush text = new SolidBrush(ForeColor))
			using (StringFormat centered = new StringFormat())
			{
				centered.Alignment = StringAlignment.Center;
				if (titles.Count > 0)
					using (Font bold = new Font(Font.FontFamily, Font.Size * 1.5f, FontStyle.Bold))
						graphics.DrawString(titles[0].Text, bold, text, new RectangleF(0, line / 2, Width, 2 * line), centered);

				int left = plot.Right + line;
				for (int n = 0; n < series.Count; n++)
				{
					int top = plot.Top + n * 3 * line / 2;
					using (Brush brush = new SolidBrush(SerieColor(series[n])))
						graphics.FillRectangle(brush, left, top, line, line);
					graphics.DrawString(series[n].Name, Font, text, left + 3 * line / 2, top);
				}

				int labelled = -1;
				int zero = EachColumn(plot, delegate(Rectangle column, Rectangle group, Series serie, int index)
				{
					DataPoint point = serie.Points[index];
					using (Brush brush = new SolidBrush(point.Color.IsEmpty ? SerieColor(serie) : point.Color))
						graphics.FillRectangle(brush, column);
					if (index != labelled)
						graphics.DrawString(point.AxisLabel, Font, text, new RectangleF(group.Left, group.Bottom + line / 4, group.Width, 3 * line / 2), centered);
					labelled = index;
				});
				using (Pen axis = new Pen(ForeColor))
					graphics.DrawLine(axis, plot.Left, zero, plot.Right, zero);
			}
		}
	}
}
