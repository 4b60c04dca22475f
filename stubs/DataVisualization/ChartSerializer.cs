// Remplaçant du contrôle graphique du .NET Framework (System.Windows.Forms.DataVisualization),
// dont la version Mono n'est qu'une coquille vide : l'application d'un modèle XML au graphique.
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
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

		// l'élément racine du modèle est le graphique
		public void Load(XmlReader reader)
		{
			XmlDocument document = new XmlDocument();
			document.Load(reader);
			Apply(document.DocumentElement, chart);
			chart.Invalidate();
		}

		// chaque attribut retenu fixe la propriété de ce nom ; chaque élément enfant nomme une propriété,
		// objet que l'on parcourt, ou collection dont le n-ième élément s'applique au n-ième objet
		private void Apply(XmlElement element, object target)
		{
			foreach (XmlAttribute attribute in element.Attributes)
			{
				PropertyInfo property = target.GetType().GetProperty(attribute.Name);
				if (property != null && property.CanWrite && Selected(element.Name, property))
					property.SetValue(target, TypeDescriptor.GetConverter(property.PropertyType).ConvertFromString(null, CultureInfo.InvariantCulture, attribute.Value), null);
			}
			foreach (XmlElement child in element.SelectNodes("*"))
			{
				PropertyInfo property = target.GetType().GetProperty(child.Name);
				if (property == null)
					continue;
				object value = property.GetValue(target, null);
				IList items = value as IList;
				if (items == null)
				{
					Apply(child, value);
					continue;
				}
				int index = 0;
				foreach (XmlElement item in child.SelectNodes("*"))
				{
					if (index == items.Count)
						items.Add(Activator.CreateInstance(GetType().Assembly.GetType(GetType().Namespace + "." + item.Name)));
					Apply(item, items[index++]);
				}
			}
		}

		// « Élément.Attribut » doit suivre l'un des motifs de SerializableContent, où * vaut toute suite de caractères,
		// sauf pour une couleur quand Content comprend l'apparence
		private bool Selected(string element, PropertyInfo property)
		{
			if ((Content & SerializationContents.Appearance) != 0 && property.PropertyType == typeof(Color))
				return true;
			foreach (string pattern in SerializableContent.Split(','))
				if (Regex.IsMatch(element + "." + property.Name, "^" + Regex.Escape(pattern.Trim()).Replace("\\*", ".*") + "$"))
					return true;
			return false;
		}
	}
}
