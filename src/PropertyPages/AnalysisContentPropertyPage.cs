/*
 * Picks the property page's view and title for online analysis content from the runtime type of
 * the selected object. Each new selection replaces the view. A single value view model is wrapped
 * in a SingleValuePropPageVm, while a bargraph or diagram view model is bound directly. Anything
 * else gets an empty FrameworkElement. Until a selection is set, FrameworkElement is null and
 * Title holds the online analysis string.
 */
using System.Windows;
using NorleZo.ArtemiSuite.Recorder.Properties;
using NorleZo.ArtemiSuite.Recorder.PropertyPages.UI;
using NorleZo.ArtemiSuite.Recorder.PropertyPages.ViewModels;
using NorleZo.Globalization;
using NorleZo.PropertyPages;
using NorleZo.Recorder.UI.ViewModels;

namespace NorleZo.ArtemiSuite.Recorder.PropertyPages;

[ExportPropertyPage(typeof(OnlineAnalysisContentVm), StackOrder = 20)]
public class AnalysisContentPropertyPage : IPropertyPage
{
    private FrameworkElement? ui;
    private object? content;
    private string title;

    public AnalysisContentPropertyPage()
    {
        title = RecorderModule_Strings.Title_PropPage_OnlineAnalysis;
    }

    public OnlineHelpTopic HelpTopic { get; } = OnlineHelpTopic.InGenPropertyPageOnlineAnalysis;

    #region IPropertyPage Implementation

    public string Title => title;

    public FrameworkElement? FrameworkElement => ui;

    public bool IsCollapsed { get; set; }

    public object? SelectedObject
    {
        get => content;
        set
        {
            // Only a different reference rebuilds the view. Assigning the same object again keeps
            // the current view and its state.
            if (content != value)
            {
                content = value;
                if (content is SingleValueViewModel singleValueViewModel)
                {
                    ui = new SingleValueContentPropPageUi
                    {
                        DataContext = new SingleValuePropPageVm(singleValueViewModel),
                    };
                    title = RecorderModule_Strings.Title_PropPage_SingleValue;
                }
                else if (content is BargraphViewModel bargraphViewModel)
                {
                    ui = new BargraphContentPropPageUi
                    {
                        DataContext = bargraphViewModel,
                    };
                    title = RecorderModule_Strings.Title_PropPage_Bargraph;
                }
                else if (content is OnlineDiagramViewModel diagramViewModel)
                {
                    ui = new OnlineContentPropertyPageUi
                    {
                        DataContext = diagramViewModel,
                    };
                    // The title is read once, when the diagram is selected. Later changes to the
                    // diagram's Title are not copied to this page.
                    title = diagramViewModel.Title;
                }
                else
                {
                    // Null or unrecognized content gets an empty element, so FrameworkElement is
                    // non-null after any change. The title keeps whatever the previous branch set.
                    ui = new FrameworkElement();
                }
            }
        }
    }

    #endregion
}
