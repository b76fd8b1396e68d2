/*
 * Supplies the recorder's tool window. The constructor builds the view and its view model around
 * recorderService.Recorder, wires three commands that forward to the shared command manager, and
 * subscribes to the end of each recording. Each finished recording's file path goes into the
 * recent recordings list under the "Recorder" source. The activation and display callbacks do
 * nothing.
 */
using System;
using NorleZo.ApplicationFramework.Commands;
using NorleZo.ArtemiSuite.Commands;
using NorleZo.StaticResources.UI;
using NorleZo.UI.Framework.Infrastructure;
using System.Windows;
using System.Windows.Media;
using NorleZo.ArtemiSuite.Recorder.Properties;
using NorleZo.Recorder.UI;
using NorleZo.Recorder.UI.ViewModels;
using System.Reactive.Disposables;

namespace NorleZo.ArtemiSuite.Recorder
{
    public class RecorderToolWindow : IToolWindow
    {
        private readonly NorleZo.Recorder.IRecorderService recorderService;
        private readonly ISharedCommandManager sharedCommandManager;
        private IRecentRecordings recentRecordings;
        private RecordControlToolWindow view;
        private RecorderToolWindowViewModel viewModel;
        private CompositeDisposable disposables = new CompositeDisposable();
        public string DisplayName { get; } = RecorderModule_Strings.Recorder_FriendlyName;
        
        public RecorderToolWindow(ISharedCommandManager sharedCommandManager, NorleZo.Recorder.IRecorderService recorderService, IRecentRecordings recentRecordings)
        {
            this.sharedCommandManager = sharedCommandManager;
            this.recorderService = recorderService;
            this.recentRecordings = recentRecordings;
            init();
        }

        public string Id { get; set; }

        public ImageSource Image16 => ImageSources.HeadRecorder_16;

        public FrameworkElement View => this.view;

        

        public void OnActivated()
        {
            
        }

        public void OnDeactivated()
        {
            
        }

        public void OnHidden()
        {
            
        }

        public void OnDisplayed()
        {

        }

        private void init()
        {
            view = new RecordControlToolWindow();
            viewModel = new RecorderToolWindowViewModel(recorderService.Recorder);

            {
                // Each command is looked up once here, and its can-execute check tests this
                // captured result, so a command registered later stays disabled for this window.
                var cmd = sharedCommandManager.GetCommand(SharedCommands.Recorder_Configuration);

                viewModel.ShowConfiguration = new RelayCommand(() => sharedCommandManager.ExecuteCommand(SharedCommands.Recorder_Configuration), () => cmd != null);
            }

            {
                var cmd = sharedCommandManager.GetCommand(SharedCommands.Recorder_BargraphToolWindow);

                viewModel.ShowBargraphToolWindow = new RelayCommand(() => sharedCommandManager.ExecuteCommand(SharedCommands.Recorder_BargraphToolWindow), () => cmd != null);
            }
            {
                var cmd = sharedCommandManager.GetCommand(SharedCommands.Recorder_OnlineMonitor);

                viewModel.ShowOnlineMonitor = new RelayCommand(() => sharedCommandManager.ExecuteCommand(SharedCommands.Recorder_OnlineMonitor), () => cmd != null);
            }

            // The view is bound to the view model only after all three commands have been
            // assigned.
            view.DataContext = viewModel;

            // RecordingEnded delivers the file path of each finished recording to the handler
            // below.
            recorderService.Recorder.RecordingEnded.Subscribe(recordingEnded_OnNext);
        }

        private void recordingEnded_OnNext(string filePath)
        {
            // If there is no recent-recordings service, the path is dropped.
            recentRecordings?.Add(filePath, "Recorder");
        }
    }
}
