/*
 * Property page for an AnalysisChainTrigger, exported at stack position 40. Setting SelectedObject
 * wraps the trigger in a new AnalysisChainTriggerVm, which becomes the XAML's DataContext.
 */
using System.Windows.Controls;
using NorleZo.ArtemiSuite.Recorder.Properties;
using NorleZo.Globalization;
using NorleZo.Recorder.OnlineAnalysis;
using NorleZo.Recorder.UI.ViewModels.Online;
using NorleZo.PropertyPages;

namespace NorleZo.ArtemiSuite.Recorder.PropertyPages.UI
{
	/// <summary>
	/// Interaction logic for AnalysisTriggerPropPage.xaml
	/// </summary>
	[ExportPropertyPage(typeof(AnalysisChainTrigger), StackOrder = 40)]
	// ReSharper disable once RedundantExtendsListEntry
	public partial class AnalysisTriggerPropPage : UserControl, IPropertyPage
	{
		private AnalysisChainTrigger content;

		/// <summary>
		/// Starts as true, so the page begins collapsed unless something sets it otherwise.
		/// </summary>
		public bool IsCollapsed { get; set; } = true;

		public AnalysisTriggerPropPage()
		{
			this.InitializeComponent();
		}

		public string Title => "Analysis Trigger";

		public System.Windows.FrameworkElement FrameworkElement => this;

		public OnlineHelpTopic HelpTopic => OnlineHelpAddressing.AnalysisTrigger;

		public object SelectedObject
		{
			get => this.content;
			set
			{
				// Any value that is not an AnalysisChainTrigger, including null, leaves content
				// null and clears the DataContext. The getter then returns null rather than the
				// object that was passed in.
				this.content = value as AnalysisChainTrigger;

				if (this.content != null)
				{
					// A fresh view model is built on every assignment, even when the same trigger
					// is set again.
					this.DataContext = new AnalysisChainTriggerVm(this.content);
				}
				else
					this.DataContext = null;
			}
		}
	}
}
