// Stand-in for the recorder library's engine: a recorder without hardware that acts on the frontends its caller plugs in; its recording states, monitoring, excitation player, recording progress, extensions and the recorder service contract.
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using NorleZo.AudioPlayer;
using NorleZo.Frontends.Source;

namespace NorleZo.Recorder
{
    public enum RecordingState
    {
        Available,
        WaitingForTrigger,
        Recording,
        Stopping,
    }

    public class Recorder : IDisposable
    {
        private readonly BehaviorSubject<RecordingState> recordingState = new BehaviorSubject<RecordingState>(RecordingState.Available);
        private readonly Subject<string> recordingEnded = new Subject<string>();
        private string recordingFile;

        public Recorder()
        {
            // A change of frontend leaves the recording state, so a recording's progress stops too.
            this.FrontendService.FrontendChanged.Subscribe(fe =>
            {
                this.RecorderUpsApp.Stop();
                this.recordingState.OnNext(fe == null ? RecordingState.Available : RecordingState.WaitingForTrigger);
            });
            this.MultiTrigger = new MultiTrigger(this.FrontendService);
        }

        /// <summary>Licence flags that the recorder reads when it is built.</summary>
        public static class LicConfig
        {
            public static bool DecoderEnabled { get; set; }
            public static bool DataRec4Enabled { get; set; }
            public static bool IsSoundPowerEnabled { get; set; }
        }

        public FrontendService FrontendService { get; } = new FrontendService();
        public FilenameGeneration FilenameGeneration { get; } = new FilenameGeneration();
        public Monitoring Monitoring { get; } = new Monitoring();
        public ExcitationPlayer ExcitationPlayer { get; } = new ExcitationPlayer();
        public RecorderUpsApp RecorderUpsApp { get; } = new RecorderUpsApp();
        public RecorderExtensions Extensions { get; } = new RecorderExtensions();
        public MultiTrigger MultiTrigger { get; }
        public CoordSystem DefaultCoordSystem { get; } = new CoordSystem();
        public List<OnlineAnalysis.OnlineAnalysisDescriptor> OnlineAnalysis { get; } = new List<OnlineAnalysis.OnlineAnalysisDescriptor>();
        public OnlineAnalysis.AnalysisChainTrigger AnalysisTrigger { get; } = new OnlineAnalysis.AnalysisChainTrigger();

        public RecordingState RecordingState => this.recordingState.Value;
        public IObservable<RecordingState> RecordingStateChanged => this.recordingState.AsObservable();
        public IObservable<string> RecordingEnded => this.recordingEnded.AsObservable();
        public bool IsDisposed { get; private set; }

        /// <summary>Starts recording to the file that the file name settings give at this moment; no audio is written.</summary>
        public void StartRecord()
        {
            if (this.RecordingState != RecordingState.WaitingForTrigger)
                return;
            this.recordingFile = this.FilenameGeneration.ResultingFilename;
            this.RecorderUpsApp.Start();
            this.recordingState.OnNext(RecordingState.Recording);
        }

        public void StopRecord()
        {
            if (this.RecordingState != RecordingState.Recording)
                return;
            this.RecorderUpsApp.Stop();
            this.recordingEnded.OnNext(this.recordingFile);
            this.recordingState.OnNext(RecordingState.WaitingForTrigger);
        }

        public void Dispose()
        {
            this.FrontendService.ReleaseFrontend();
            this.IsDisposed = true;
        }
    }

    public class RecorderExtensions
    {
        public IReadOnlyList<IRecorderExtension> Enabled { get; private set; } = new IRecorderExtension[0];

        public void EnableExtensions(IEnumerable<IRecorderExtension> extensions)
        {
            this.Enabled = new List<IRecorderExtension>(extensions);
        }
    }

    /// <summary>An extension that the recorder takes in when it is built.</summary>
    public interface IRecorderExtension
    {
    }

    /// <summary>The recorder's network and its recording progress in seconds.</summary>
    public class RecorderUpsApp
    {
        private DateTime? recordingStart;

        public UPS.Network Network { get; } = new UPS.Network("Recorder");

        /// <summary>While recording, each subscriber gets the seconds recorded so far; otherwise nothing.</summary>
        public IObservable<double> RecordingProgress => Observable.Defer(() =>
            this.recordingStart is DateTime start
                ? Observable.Return((DateTime.Now - start).TotalSeconds)
                : Observable.Never<double>());

        internal void Start()
        {
            this.recordingStart = DateTime.Now;
        }

        internal void Stop()
        {
            this.recordingStart = null;
        }
    }

    public class Monitoring : IAudioSource
    {
        public bool IsMonitoring { get; private set; }
        public PlayerClientServices Services { get; private set; }

        public void StartMonitoring()
        {
            this.IsMonitoring = true;
        }

        public void StopMonitoring()
        {
            this.IsMonitoring = false;
        }

        public void AssignServices(PlayerClientServices services)
        {
            this.Services = services;
        }

        public void WithdrawServices()
        {
            this.Services = null;
        }
    }

    public class ExcitationPlayer
    {
        public UPS.Network Network { get; } = new UPS.Network("Excitation Player");
        public PlayerController Controller { get; } = new PlayerController();
    }

    /// <summary>A two-state player: stopped or playing.</summary>
    public class PlayerController
    {
        public bool IsPlaying { get; private set; }
        public bool CanPlay => !this.IsPlaying;
        public bool CanStop => this.IsPlaying;

        public void Play()
        {
            this.IsPlaying = true;
        }

        public void Stop()
        {
            this.IsPlaying = false;
        }
    }

    /// <summary>The recorder's default coordinate system.</summary>
    public class CoordSystem
    {
        public string Name { get; set; } = "Default";
    }

    public interface IRecorderService
    {
        Recorder Recorder { get; }
        bool IsRecorderCreated { get; }
    }
}
