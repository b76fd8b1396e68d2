/*
 * Shows the sensor-channel view model as a property page, registered for
 * AnalogSensorChannelPropertyPageVm at stack order 10. The view is built on the first
 * FrameworkElement request and then kept. Each later selection is pushed into that view's
 * DataContext.
 */
using System.ComponentModel.Composition;
using NorleZo.ArtemiSuite.Recorder.Properties;
using NorleZo.ArtemiSuite.Recorder.PropertyPages.UI;
using NorleZo.Globalization;
using NorleZo.PropertyPages;
using NorleZo.Recorder.UI.PropertyPage.ViewModels;
using System.Windows;

namespace NorleZo.ArtemiSuite.Recorder.PropertyPages;

[ExportPropertyPage(typeof(AnalogSensorChannelPropertyPageVm), StackOrder = 10)]
internal class AnalogSensorChannelPropertyPage : IPropertyPage
{
    private readonly string title = RecorderModule_Strings.PropPageSensorChannelTitle;
    private AnalosSensorChannelPropertyPage? control;
    private AnalogSensorChannelPropertyPageVm? viewModel;

    #region IPropertyPage implementation

    public string Title => title;

    /// <summary>
    /// Created on first access only, and every later read returns the same instance. So after that,
    /// SelectedObject must update DataContext itself, because this initializer never runs again.
    /// </summary>
    public FrameworkElement FrameworkElement => control ??= new AnalosSensorChannelPropertyPage
    {
        DataContext = viewModel
    };

    public OnlineHelpTopic HelpTopic => OnlineHelpTopic.InGenPropertyPageAnalogSensor;

    public object? SelectedObject
    {
        get => viewModel;
        set
        {
            if (viewModel == value)
            {
                return;
            }

            // Any value that is not an AnalogSensorChannelPropertyPageVm becomes null here, which
            // clears the view's binding.
            viewModel = value as AnalogSensorChannelPropertyPageVm;
            if (control != null)
            {
                control.DataContext = viewModel;
            }
        }
    }

    public bool IsCollapsed { get; set; }

    #endregion
}
