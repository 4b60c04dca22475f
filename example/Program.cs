/*
 * Opens an 800 by 500 window filled by a Graph with sample data and prints each button-up report
 * it raises to the console.
 */
using System;
using System.Windows.Forms;
using OxChart;

namespace Example
{
	// Joue le rôle du conteneur : une fenêtre qui héberge le graphique et écoute ses clics
	static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			Form form = new Form();
			form.Text = "OxChart";
			form.Size = new System.Drawing.Size(800, 500);
			Graph graph = new Graph();
			graph.Dock = DockStyle.Fill;
			form.Controls.Add(graph);
			// The first argument picks the sample, 2 when none is given; int.Parse throws on
			// non-numeric text.
			graph.LoadSampleData(args.Length > 0 ? int.Parse(args[0]) : 2);
			graph.LButtonUp += delegate(int col, string lbl, string val, string serie)
			{
				Console.WriteLine("LButtonUp {0} {1} {2} {3}", col, lbl, val, serie);
			};
			graph.RButtonUp += delegate(int col, string lbl, string val, string serie)
			{
				Console.WriteLine("RButtonUp {0} {1} {2} {3}", col, lbl, val, serie);
			};
			Application.Run(form);
		}
	}
}
