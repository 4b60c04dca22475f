using System.Windows.Forms;

namespace DNetHost
{
	// Classe de base des contrôles hébergés par un conteneur COM :
	// son constructeur construit le contrôle par InitializeComponent
	public abstract class BaseDNetControl : UserControl
	{
		protected BaseDNetControl()
		{
			InitializeComponent();
		}

		protected abstract void InitializeComponent();
	}
}
