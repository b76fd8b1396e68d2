/*
 * Presents recorder settings through a view created once in the constructor. Selecting a different
 * Recorder disposes the previous view model and binds a new RecorderPropertyPageViewModel built
 * from it. Any other value clears the view's DataContext. The getter returns that DataContext,
 * which is the view model, not the recorder.
 */
using NorleZo.ArtemiSuite.Recorder.Properties;
using NorleZo.ArtemiSuite.Recorder.PropertyPages.UI;
using NorleZo.ArtemiSuite.Recorder.PropertyPages.ViewModels;
using NorleZo.Globalization;
using NorleZo.PropertyPages;
using NorleZo.Recorder;
using System.Windows;

namespace NorleZo.ArtemiSuite.Recorder.PropertyPages;

[ExportPropertyPage(typeof(NorleZo.Recorder.Recorder), StackOrder = 0)]
public class RecorderPropertyPage : IPropertyPage
{
    private readonly UI.RecorderPropertyPage ui;
    private NorleZo.Recorder.Recorder? recorder;
    private RecorderPropertyPageViewModel? vm;

    public RecorderPropertyPage()
    {
        this.ui = new UI.RecorderPropertyPage();
        this.Title = RecorderModule_Strings.Title_PropPage_RecorderProperties;
    }

    public string Title { get; }

    public FrameworkElement FrameworkElement => ui;

    public OnlineHelpTopic HelpTopic => OnlineHelpTopic.InGenPropertyPageRecorderProps;

    public object? SelectedObject
    {
        get => this.ui.DataContext;
        set
        {
            // Compares with the stored recorder. Because a non-recorder value is stored as null, a
            // null selection after such a value changes nothing.
            if (value != this.recorder)
            {
                this.recorder = value as NorleZo.Recorder.Recorder;
                // The old view model is disposed before its replacement is built, so it never
                // outlives the recorder it wraps.
                this.vm?.Dispose(); // before a new instance of an VM is created
                this.vm = null;

                // known value?
                if (this.recorder != null)
                {
                    this.vm = new RecorderPropertyPageViewModel(this.recorder); // free to create a new one
                    this.ui.DataContext = this.vm;
                }
                else
                {
                    this.ui.DataContext = null;
                }
            }
        }
    }

    public bool IsCollapsed { get; set; }
}
