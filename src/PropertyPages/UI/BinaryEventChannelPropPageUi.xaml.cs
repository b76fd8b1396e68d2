/*
 * A WPF user control; its constructor does nothing beyond building the XAML-defined content
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace NorleZo.ArtemiSuite.Recorder.PropertyPages.UI
{
	/// <summary>Interaction logic for BinaryEventChannelPropPageUi.xaml</summary>
	public partial class BinaryEventChannelPropPageUi : UserControl
	{
		public BinaryEventChannelPropPageUi()
		{
			this.InitializeComponent();
		}
	}
}
