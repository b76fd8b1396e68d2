/*
 * A WPF user control whose constructor only builds its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace NorleZo.ArtemiSuite.Recorder.PropertyPages.UI
{
	/// <summary>Interaction logic for BargraphContentPropPageUi.xaml</summary>
	public partial class BargraphContentPropPageUi : UserControl
	{
		public BargraphContentPropPageUi()
		{
			this.InitializeComponent();
		}
	}
}
