// Remplaçant du contrôle graphique du .NET Framework (System.Windows.Forms.DataVisualization),
// dont la version Mono n'est qu'une coquille vide : l'application d'un modèle XML au graphique.
using System.Xml;

namespace System.Windows.Forms.DataVisualization.Charting
{
	public class ChartSerializer
	{
		private Chart chart;

		internal ChartSerializer(Chart chart)
		{
			this.chart = chart;
			SerializableContent = "";
		}

		public SerializationFormat Format { get; set; }
		public SerializationContents Content { get; set; }
		public string SerializableContent { get; set; }

		public void Load(XmlReader reader)
		{
			throw new NotImplementedException();
		}
	}
}
