/*
 * Edits a flow item together with its variable store, which arrive as one Tuple<VariablesStore,
 * FlowItem> selection. The view is created in the constructor and lives as long as the page.
 */
using System;
using NorleZo.ArtemiSuite.Recorder.Properties;
using NorleZo.Globalization;
using NorleZo.PropertyPages;
using NorleZo.Recorder.FlowControl.Core;
using NorleZo.Recorder.FlowControl.UI.View;
using System.Windows;

namespace NorleZo.ArtemiSuite.Recorder.PropertyPages;

[ExportPropertyPage(typeof(Tuple<VariablesStore, FlowItem>))]
public class FlowItemVmPropertyPage : IPropertyPage
{
    private readonly FlowItemConfigView ui;

    public FlowItemVmPropertyPage()
    {
        ui = new FlowItemConfigView();
    }

    public string Title => RecorderModule_Strings.Title_PropertyPage_FlowItem;

    public FrameworkElement FrameworkElement => ui;

    public OnlineHelpTopic HelpTopic => OnlineHelpTopic.InGenPropertyPageFlowItems;

    public object? SelectedObject
    {
        // The setter writes VariablesStore and Item on the view, not its DataContext. So this
        // getter returns the view's own DataContext rather than the tuple.
        get => ui.DataContext;
        set
        {
            // Any other value, including null, is ignored, and the view keeps its previous store
            // and item.
            if (value is Tuple<VariablesStore, FlowItem> tuple)
            {
                ui.VariablesStore = tuple.Item1;
                ui.Item = tuple.Item2;
            }
        }
    }

    public bool IsCollapsed { get; set; }
}
