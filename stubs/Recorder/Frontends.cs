// Stand-in for the recorder library's frontend handling and auto-range measurement: the frontends are simulated devices that the caller plugs in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using NorleZo.Frontends.Source;

namespace NorleZo.Frontends.Source
{
    /// <summary>A frontend found on the system: its device type, its name and its channels.</summary>
    public class FrontendInfo
    {
        public FrontendInfo(string device, string friendlyName, params string[] channelNames)
        {
            this.Device = device;
            this.FriendlyName = friendlyName;
            this.ChannelNames = channelNames;
        }

        public string Device { get; }
        public string FriendlyName { get; }
        public IReadOnlyList<string> ChannelNames { get; }
    }

    /// <summary>A connected frontend.</summary>
    public class Frontend
    {
        public Frontend(FrontendInfo info)
        {
            this.Info = info;
        }

        public FrontendInfo Info { get; }

        /// <summary>True while an auto-range measurement runs on this frontend.</summary>
        public bool IsMeasuring { get; set; }
    }
}

namespace NorleZo.Recorder
{
    public enum FrontendConnectionState
    {
        Disconnected,
        Connected,
    }

    public class FrontendService
    {
        private readonly List<FrontendInfo> available = new List<FrontendInfo>();
        private readonly BehaviorSubject<Frontend> current = new BehaviorSubject<Frontend>(null);

        /// <summary>Makes a device known, as if it had been plugged in.</summary>
        public void PlugIn(FrontendInfo frontend)
        {
            this.available.Add(frontend);
        }

        public IEnumerable<FrontendInfo> EnumerateAvailableFrontends(bool refresh)
        {
            return this.available.ToList();
        }

        public FrontendConnectionState ConnectionState => this.current.Value == null ? FrontendConnectionState.Disconnected : FrontendConnectionState.Connected;

        public IObservable<Frontend> FrontendChanged => this.current.AsObservable();

        public bool TryCreateFrontend(FrontendInfo frontend)
        {
            if (!this.available.Contains(frontend))
                return false;
            this.current.OnNext(new Frontend(frontend));
            return true;
        }

        public Frontend GetCurrentFrontend()
        {
            return this.current.Value;
        }

        public void ReleaseFrontend()
        {
            if (this.current.Value != null)
                this.current.OnNext(null);
        }
    }
}

namespace NorleZo.Recorder.ConfigurationServices
{
    /// <summary>Measures the input ranges of a frontend; the frontend shows while it measures.</summary>
    public class AutoRangeService
    {
        private readonly Frontend frontend;

        public AutoRangeService(Frontend frontend)
        {
            this.frontend = frontend;
        }

        public void StartMeasurement(IProgress<double> progress)
        {
            if (this.frontend != null)
                this.frontend.IsMeasuring = true;
        }

        public void StopMeasurement()
        {
            if (this.frontend != null)
                this.frontend.IsMeasuring = false;
        }
    }
}
