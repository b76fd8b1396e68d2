/*
 * Shows the task list in a view created once in the constructor, under a fixed title. The
 * selection is passed straight to the view's DataContext, so any value, including null or another
 * type, is bound as it is.
 */
using NorleZo.ArtemiSuite.Recorder.PropertyPages.UI;
using NorleZo.Globalization;
using NorleZo.PropertyPages;
using System.Windows;

namespace NorleZo.ArtemiSuite.Recorder.PropertyPages;


[ExportPropertyPage(typeof(NorleZo.Recorder.UI.ViewModels.TaskListViewModel), StackOrder = 0)]
public class TaskListPropertyPage : IPropertyPage
{
    private readonly UI.TaskListPropertyPage ui;

    public TaskListPropertyPage()
    {
        this.ui = new UI.TaskListPropertyPage();
        this.Title = "Task List";
    }

    public string Title { get; }

    public FrameworkElement FrameworkElement => ui;

    public OnlineHelpTopic HelpTopic => OnlineHelpTopic.InGenPropertyPageTaskList;

    public object? SelectedObject
    {
        get => this.ui.DataContext;
        // No type check or equality check is made here; the view's bindings decide what the value
        // shows.
        set => this.ui.DataContext = value;
    }

    public bool IsCollapsed { get; set; }
}
