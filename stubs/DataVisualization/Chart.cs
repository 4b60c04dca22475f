// Remplaçant du contrôle graphique du .NET Framework (System.Windows.Forms.DataVisualization),
// dont la version Mono n'est qu'une coquille vide : le contrôle et ce qu'il contient.
using System.Collections.ObjectModel;
using System.ComponentModel;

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

		public Chart()
		{
			serializer = new ChartSerializer(this);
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
			throw new NotImplementedException();
		}

		public HitTestResult HitTest(int x, int y)
		{
			throw new NotImplementedException();
		}
	}
}
