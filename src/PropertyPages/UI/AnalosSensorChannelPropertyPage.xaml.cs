/*
 * A WPF user control; its constructor does nothing beyond building the XAML-defined content
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace NorleZo.ArtemiSuite.Recorder.PropertyPages.UI
{
	/// <summary>Interaction logic for AnalosSensorChannelPropertyPage.xaml</summary>
	public partial class AnalosSensorChannelPropertyPage : UserControl
	{
		public AnalosSensorChannelPropertyPage()
		{
			this.InitializeComponent();
		}
	}
}
