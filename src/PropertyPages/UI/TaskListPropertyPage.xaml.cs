/*
 * A WPF user control whose constructor just builds its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace NorleZo.ArtemiSuite.Recorder.PropertyPages.UI
{
	/// <summary>Interaction logic for TaskListPropertyPage.xaml</summary>
	public partial class TaskListPropertyPage : UserControl
	{
		public TaskListPropertyPage()
		{
			this.InitializeComponent();
		}
	}
}
