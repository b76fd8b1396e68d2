/*
 * Property page for AnalyseViewModel objects, exported at stack position 30. It binds its XAML to
 * the selected object when that object is a ViewModelBase, and to null otherwise.
 */
using NorleZo.ArtemiSuite.Recorder.Properties;
using NorleZo.Globalization;
using NorleZo.PropertyPages;
using NorleZo.Recorder.UI.ViewModels;
using NorleZo.UI.Framework.Infrastructure;

namespace NorleZo.ArtemiSuite.Recorder.PropertyPages.UI
{
	[ExportPropertyPage(typeof(AnalyseViewModel), StackOrder = 30)]
	// ReSharper disable once RedundantExtendsListEntry
	public partial class FftAnalysisPropertyPage : System.Windows.Controls.UserControl, IPropertyPage
	{
		private ViewModelBase content;

		public bool IsCollapsed { get; set; } = true;

		public FftAnalysisPropertyPage()
		{
			this.InitializeComponent();
		}

		public string Title => "Analysis properties";

		public System.Windows.FrameworkElement FrameworkElement => this;

		public OnlineHelpTopic HelpTopic => OnlineHelpAddressing.AudioAnalysis;

		public object SelectedObject
		{
			get => this.content;
			set
			{
				// The as-cast turns any value that is not a ViewModelBase into null, so the getter
				// then returns null instead of what was set.
				this.content = value as ViewModelBase;
				this.DataContext = this.content;
			}
		}
	}
}
