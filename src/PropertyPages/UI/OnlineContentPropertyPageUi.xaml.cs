/*
 * A WPF user control whose constructor only builds its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace NorleZo.ArtemiSuite.Recorder.PropertyPages.UI
{
	/// <summary>Interaction logic for OnlineContentPropertyPageUi.xaml</summary>
	public partial class OnlineContentPropertyPageUi : UserControl
	{
		public OnlineContentPropertyPageUi()
		{
			this.InitializeComponent();
		}
	}
}
