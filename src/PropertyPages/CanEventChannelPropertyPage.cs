/*
 * Shows a CAN event channel view model, titled with its Name, in a view that is created lazily and
 * reused. Every selection either rebinds the existing view or, for a non-matching value, sets its
 * DataContext to null.
 */
using System.ComponentModel.Composition;
using NorleZo.ArtemiSuite.Recorder.PropertyPages.UI;
using NorleZo.Globalization;
using NorleZo.PropertyPages;
using NorleZo.Recorder.UI.PropertyPage.ViewModels;
using System.Windows;

namespace NorleZo.ArtemiSuite.Recorder.PropertyPages;

[ExportPropertyPage(typeof(CanEventChannelPpVm), StackOrder = 10)]
public class CanEventChannelPropertyPage : IPropertyPage
{
    /// <summary>
    /// Qualified with UI because this class has the same name as the view type.
    /// </summary>
    private UI.CanEventChannelPropertyPage? control;

    private CanEventChannelPpVm? viewModel;

    #region IPropertyPage implemenation

    /// <summary>
    /// Null until the first matching selection arrives. A non-matching selection does not reset it.
    /// </summary>
    public string Title { get; private set; } = null!;

    public FrameworkElement FrameworkElement => control ??= new UI.CanEventChannelPropertyPage
    {
        DataContext = viewModel
    };

    public OnlineHelpTopic HelpTopic => OnlineHelpTopic.InGenPropertyPageCanEventChannels;

    public object? SelectedObject
    {
        get => viewModel;
        set
        {
            // The setter runs in full on every assignment, including a repeat of the current
            // object.
            viewModel = value as CanEventChannelPpVm;
            if (viewModel != null)
            {
                Title = viewModel.Name;
                if (control != null)
                {
                    control.DataContext = viewModel;
                }
            }
            else if (control != null)
            {
                control.DataContext = null;
            }
        }
    }

    public bool IsCollapsed { get; set; }

    #endregion
}
