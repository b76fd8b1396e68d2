using System.Windows;
using System.Windows.Media;

using NorleZo.Recorder.UI;

using NorleZo.ArtemiSuite.Recorder.Properties;
using NorleZo.DataBinding;
using NorleZo.Recorder.UI.ViewModels.Online;
using NorleZo.Recorder;
using NorleZo.StaticResources.UI;

namespace NorleZo.ArtemiSuite.Recorder.ToolWindows
{
    /// <seealso cref="NorleZo.Recorder.IToolWindow" />
    public class BargraphToolWindow : IToolWindow
    {
        /// <summary>
        /// The view
        /// </summary>
        private RecBargraphControl view;

        #region IToolWindow Members

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets the title to be displayed.
        /// </summary>
        public string DisplayName { get; } = RecorderModule_Strings.Title_PropPage_Bargraph;

        /// <summary>
        /// Gets the image.
        /// </summary>
        public ImageSource Image16
        {
            // The icon is read from the shared image resources on every get; no instance is cached
            // here.
            get { return ImageSources.RecorderBargraph_16; }
        }

        #endregion
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="BargraphToolWindow" /> class.
        /// </summary>
        /// <param name="sharedCommandManager">The shared command manager.</param>
        /// <param name="bindingManager">The binding manager.</param>
        /// <param name="recorderService">The recorder service.</param>
        public BargraphToolWindow(
                ISharedCommandManager sharedCommandManager,
                BindingManager bindingManager,
                IRecorderService recorderService)
        {
            // The view and its view model are built once per tool window, so View always returns
            // the same control for the lifetime of this instance.
            this.view = new RecBargraphControl();
            // Connect must get both streams: frontend changes and recording state changes drive
            // the bars. The recorder service and its Recorder and FrontendService must be non-null
            // here, or construction throws.
            this.view.Connect(recorderService.Recorder.FrontendService.FrontendChanged, recorderService.Recorder.RecordingStateChanged);
            // The view model is assigned after Connect, so bindings resolve against a fresh
            // RecBargraphViewModel that holds no state from the streams.
            this.view.DataContext = new RecBargraphViewModel();
        }

        #endregion
        #region IShellArea Members

        /// <summary>
        /// Gets the view of the shell area.
        /// </summary>
        public FrameworkElement View
        {
            // The same instance is handed to every caller of View.
            get { return this.view; }
        }

        #endregion

        #region IShellAreaLifeCycle Members

        /// <summary>
        /// Called when [activated].
        /// </summary>
        public void OnActivated()
        { }

        /// <summary>
        /// Called when [deactivated].
        /// </summary>
        public void OnDeactivated()
        { }

        /// <summary>
        /// Called when [hidden].
        /// </summary>
        public void OnHidden()
        { }

        /// <summary>
        /// Called when [displayed].
        /// </summary>
        public void OnDisplayed()
        { }

        #endregion
    }
}
