using NorleZo.Globalization;
using NorleZo.MeasuringSetup.UI.Controls;
using NorleZo.MeasuringSetup.UI.ViewModels;
using NorleZo.PropertyPages;
using System.Windows;

namespace NorleZo.ArtemiSuite.Recorder.PropertyPages;

[ExportPropertyPage(typeof(MeasurablePointsViewModel))]
public class MeasurablePointPropertyPage : IPropertyPage
{
    private MeasurablePointsViewControl? control;
    private MeasurablePointsViewModel? viewModel;

    #region IPropertyPage implementation

    public string Title => MeasurablePointsViewControl.TitleSingleSelection;

    public FrameworkElement FrameworkElement => control ??= new MeasurablePointsViewControl
    {
        DataContext = viewModel
    };

    public OnlineHelpTopic HelpTopic => OnlineHelpTopic.InGenPropertyPageSingleMPoint;

    public object? SelectedObject
    {
        get => viewModel;
        set
        {
            // Selecting the same view model again is a no-op; a different type sets it to null and
            // blanks the control.
            if (viewModel == value)
            {
                return;
            }

            viewModel = value as MeasurablePointsViewModel;
            if (control != null)
            {
                control.DataContext = viewModel;
            }
        }
    }

    public bool IsCollapsed { get; set; }

    #endregion
}
