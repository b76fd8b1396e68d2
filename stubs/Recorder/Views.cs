// Stand-in for the recorder library's WPF views: plain controls that keep what they are handed.
using System;
using System.Reactive.Disposables;
using System.Windows.Controls;
using NorleZo.Frontends.Source;

namespace NorleZo.Recorder.UI
{
    /// <summary>The recorder configuration editor.</summary>
    public class ConfigurationWindow : UserControl
    {
        public ArtemiSuite.Shared.UI.IEditCommandAcceptor EditCommandAcceptor { get; set; }
        public ApplicationFramework.IObservable Observable => this.DataContext as ApplicationFramework.IObservable;
        public MeasuringSetup.Sensors.SensorLibraryService SensorLibService { get; set; }
    }

    /// <summary>The recorder's start and stop controls.</summary>
    public class RecordControlToolWindow : UserControl
    {
    }

    /// <summary>Bars of the connected frontend's levels; it follows the frontend and the recording state.</summary>
    public class RecBargraphControl : UserControl
    {
        private readonly CompositeDisposable subscriptions = new CompositeDisposable();

        public Frontend Frontend { get; private set; }
        public RecordingState RecordingState { get; private set; }

        public void Connect(IObservable<Frontend> frontendChanged, IObservable<RecordingState> recordingStateChanged)
        {
            this.subscriptions.Clear();
            this.subscriptions.Add(frontendChanged.Subscribe(fe => this.Frontend = fe));
            this.subscriptions.Add(recordingStateChanged.Subscribe(s => this.RecordingState = s));
        }
    }
}

namespace NorleZo.Recorder.UI.Online
{
    /// <summary>The online monitor's window.</summary>
    public class OnlineWindow : UserControl
    {
        public OnlineContentControl OnlineContent { get; } = new OnlineContentControl();
    }

    /// <summary>The area in which the online presentation is shown.</summary>
    public class OnlineContentControl : ContentControl, IDisposable
    {
        public void Init(OnlineViewModel viewModel)
        {
            this.Content = viewModel;
        }

        public void Dispose()
        {
            this.Content = null;
        }
    }
}
