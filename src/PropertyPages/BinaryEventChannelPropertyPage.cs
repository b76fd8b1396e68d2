/*
 * Shows a binary event channel view model as a property page titled with its Name. The view is
 * created on the first FrameworkElement access and kept. Each SelectedObject assignment rebinds
 * it, or clears it when the value is not a BinaryEventChannelPpVm.
 */
using System.ComponentModel.Composition;
using NorleZo.ArtemiSuite.Recorder.PropertyPages.UI;
using NorleZo.Globalization;
using NorleZo.PropertyPages;
using NorleZo.Recorder.UI.PropertyPage.ViewModels;
using System.Windows;

namespace NorleZo.ArtemiSuite.Recorder.PropertyPages;

[ExportPropertyPage(typeof(BinaryEventChannelPpVm), StackOrder = 10)]
public class BinaryEventChannelPropertyPage : IPropertyPage
{
    private BinaryEventChannelPropPageUi? control;

    private BinaryEventChannelPpVm? viewModel;

    #region IPropertyPage implemenation

    /// <summary>
    /// Stays null until a matching view model is selected. A later non-matching selection leaves
    /// the last name in place.
    /// </summary>
    public string Title { get; private set; } = null!;

    public FrameworkElement FrameworkElement => control ??= new BinaryEventChannelPropPageUi
    {
        DataContext = viewModel
    };

    public OnlineHelpTopic HelpTopic => OnlineHelpTopic.InGenPropertyPageBinaryEventChannels;

    public object? SelectedObject
    {
        get => viewModel;
        set
        {
            // There is no equality check, so every assignment reapplies the title and DataContext,
            // even for the same object.
            viewModel = value as BinaryEventChannelPpVm;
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
