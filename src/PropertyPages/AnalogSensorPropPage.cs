/*
 * Uses the same pattern for AnalogSensorPropertyPageVm at stack order 10. One view is created
 * lazily and reused. Each different selection is copied into its DataContext once that view
 * exists.
 */
using System.Windows;
using NorleZo.ArtemiSuite.Recorder.Properties;
using NorleZo.ArtemiSuite.Recorder.PropertyPages.UI;
using NorleZo.ArtemiSuite.Recorder.PropertyPages.ViewModels;
using NorleZo.Globalization;
using NorleZo.PropertyPages;
using NorleZo.Recorder.UI.PropertyPage.ViewModels;

namespace NorleZo.ArtemiSuite.Recorder.PropertyPages;

[ExportPropertyPage(typeof(AnalogSensorPropertyPageVm), StackOrder = 10)]
public class AnalogSensorPropPage : IPropertyPage
{
    private string title = RecorderModule_Strings.PropPageSensorTitle;
    private AnalogSensorPropertyPageUi? control;
    private AnalogSensorPropertyPageVm? viewModel;
    private OnlineHelpTopic helpTopic = OnlineHelpTopic.InGenPropertyPageAnalogSensor;

    #region IPropertyPage implementation

    public string Title => title;

    /// <summary>
    /// The DataContext set here only takes effect when the view is first created. After that, the
    /// SelectedObject setter keeps the view in sync.
    /// </summary>
    public FrameworkElement FrameworkElement => control ??= new AnalogSensorPropertyPageUi
    {
        DataContext = viewModel
    };

    public OnlineHelpTopic HelpTopic => helpTopic;

    public object? SelectedObject
    {
        get => viewModel;
        set
        {
            // Compares references with the incoming object. A value of another type is cast to
            // null, so selecting an unrelated object unbinds the view.
            if (viewModel != value)
            {
                viewModel = value as AnalogSensorPropertyPageVm;
                if (control != null)
                {
                    control.DataContext = viewModel;
                }
            }
        }
    }

    public bool IsCollapsed { get; set; }

    #endregion
}
