/*
 * Serves remote recorder control over WCF by forwarding each call to one shared Recorder, covering
 * recording, file naming, frontend choice, monitoring, auto-range measurement and excitation
 * playback. StartRecord, StopRecord, ConnectFrontend and GetIsRecordingEnabled each update the
 * recordingEnabled flag. The auto-range service belongs to whichever frontend is current, so
 * ConnectFrontend discards it and the auto-range calls rebuild it on demand.
 */
using NorleZo.API.Remote.Recorder;
using NorleZo.Recorder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.ServiceModel;
using System.Threading;
using RecordingState = NorleZo.API.Remote.Recorder.RecordingState;

namespace NorleZo.ArtemiSuite.Recorder
{
    /// <summary>
    /// With a single instance, every client call shares the recorder, the flag and the auto-range
    /// service held here, and exception details are sent back to clients in faults.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class ControlRemoteService : IControl
    {
        private readonly NorleZo.Recorder.Recorder recorder;
        /// <summary>
        /// Set true when a state check finds WaitingForTrigger, when a stop completes, or when a
        /// frontend is created; cleared when recording starts or when a frontend is released or not
        /// found.
        /// </summary>
        private bool recordingEnabled;
        private NorleZo.Recorder.ConfigurationServices.AutoRangeService autoRangeService;

        public ControlRemoteService(NorleZo.Recorder.Recorder recorder)
        {
            this.recorder = recorder;
            GetIsRecordingEnabled();
        }

        public void StartRecord()
        {
            recorder?.StartRecord();

            recordingEnabled = false;
        }

        public void StopRecord()
        {
            recorder?.StopRecord();

            // Blocks the calling thread, polling every 10 ms, until the recorder is back in
            // WaitingForTrigger, so the flag set below matches the recorder's state.
            while (recorder?.RecordingState != NorleZo.Recorder.RecordingState.WaitingForTrigger)
                Thread.Sleep(10);

            recordingEnabled = true;
        }

        public void SetBaseDirectory(string baseDirectory)
        {
            recorder.FilenameGeneration.BaseDirectory = baseDirectory;
        }

        public string GetBaseDirectory()
        {
            return recorder.FilenameGeneration.BaseDirectory;
        }

        public void SetFileNamePattern(string filename)
        {
            recorder.FilenameGeneration.FilenamePattern = filename;
        }

        public string GetFileNamePattern()
        {
            return recorder.FilenameGeneration.FilenamePattern;
        }

        public string GetResultingFileName()
        {
            return recorder?.FilenameGeneration.ResultingFilename;
        }

        public IEnumerable<FrontendDescriptor> GetAvailableFrontends()
        {
            // Lazily enumerated: frontends are queried only as the client iterates, and each is
            // reduced to its device and friendly name.
            foreach (var f in recorder.FrontendService.EnumerateAvailableFrontends(false))
            {
                yield return new FrontendDescriptor() { DeviceType = f.Device, Name = f.FriendlyName };
            }
        }

        public bool ConnectFrontend(FrontendDescriptor fd)
        {
            // A connected frontend is released before the new one is looked up, whether or not the
            // new one is then found.
            if (recorder.FrontendService.ConnectionState == FrontendConnectionState.Connected)
            {
                recorder.FrontendService.ReleaseFrontend();
                recordingEnabled = false;
                // The auto-range service measured the released frontend, so it is rebuilt on next use.
                autoRangeService = null;
            }


            var availableFrontends = recorder.FrontendService.EnumerateAvailableFrontends(false).ToList();

            // A null name is matched by the descriptor's device type; otherwise the friendly name
            // must match exactly. The first match wins when names repeat.
            var frontend = fd.Name == null ? availableFrontends?.FirstOrDefault(f => $"{f.Device}" == fd.DeviceType) : availableFrontends?.FirstOrDefault(f => f.FriendlyName == fd.Name);

            if (frontend == null)
            {
                recordingEnabled = false;
                return recordingEnabled;
            }

            // The flag takes the result of creating the frontend, and the auto-range service is
            // built for the current frontend even when creation returned false.
            recordingEnabled = recorder.FrontendService.TryCreateFrontend(frontend);
            autoRangeService = new NorleZo.Recorder.ConfigurationServices.AutoRangeService(recorder.FrontendService.GetCurrentFrontend());


            return recordingEnabled;
        }

        public void StartMonitoring()
        {
            recorder.Monitoring.StartMonitoring();
        }
        public void StopMonitoring()
        {
            recorder.Monitoring.StopMonitoring();
        }

        public RecordingState GetRecordingState()
        {
            // Available, WaitingForTrigger and Recording map one to one; every other recorder
            // state is reported to clients as InUse.
            switch (recorder.RecordingState)
            {
                case NorleZo.Recorder.RecordingState.Available:
                    return RecordingState.Available;
                case NorleZo.Recorder.RecordingState.WaitingForTrigger:
                    return RecordingState.WaitingForTrigger;
                case NorleZo.Recorder.RecordingState.Recording:
                    return RecordingState.Recording;
                default:
                    return RecordingState.InUse;
            }
        }

        public double GetRecordTime()
        {
            try
            {
                // Waits up to 100 ms for the first progress value. A timeout or an empty sequence
                // throws, is written to the console and yields 0, as does a missing recorder or
                // progress stream.
                var progress = recorder?.RecorderUpsApp.RecordingProgress;
                return progress?.Timeout(TimeSpan.FromMilliseconds(100)).FirstAsync().Wait() ?? 0;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return 0;
            }
        }

        public void StartAutoRange()
        {
            // Built on demand for the current frontend, so auto-range still works after
            // ConnectFrontend has cleared the service, or when no frontend was connected through
            // this service.
            if (autoRangeService == null)
                autoRangeService = new NorleZo.Recorder.ConfigurationServices.AutoRangeService(recorder.FrontendService.GetCurrentFrontend());

            autoRangeService.StartMeasurement(null);
        }

        public void StopAutoRange()
        {
            if (autoRangeService == null)
                autoRangeService = new NorleZo.Recorder.ConfigurationServices.AutoRangeService(recorder.FrontendService.GetCurrentFrontend());

            autoRangeService.StopMeasurement();
        }

        public bool GetIsRecordingEnabled()
        {
            // Recomputed from the recorder state on every call, replacing whatever StartRecord,
            // StopRecord or ConnectFrontend left in the flag.
            if (recorder.RecordingState == NorleZo.Recorder.RecordingState.WaitingForTrigger)
                recordingEnabled = true;
            else
                recordingEnabled = false;

            return recordingEnabled;
        }

        public void StartExcitation()
        {
            var player = recorder.ExcitationPlayer;
            // Play and Stop are called only when the controller allows them; otherwise the call
            // does nothing and reports nothing back.
            if (player.Controller.CanPlay)
                player.Controller.Play();
        }

        public void StopExcitation()
        {
            var player = recorder.ExcitationPlayer;
            if (player.Controller.CanStop)
                player.Controller.Stop();
        }
    }
}
