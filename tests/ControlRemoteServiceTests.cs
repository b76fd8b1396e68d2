/*
 * Drives ControlRemoteService against a real Recorder that has two simulated frontends plugged in.
 * The tests cover connecting by device type and name, starting and stopping a recording, the
 * record time and file naming, and monitoring, auto-range and excitation. xUnit builds a fresh
 * instance for each test, so each one starts from the same two plugged frontends. As these tests
 * show it, the recording state is Available with no frontend connected and WaitingForTrigger once
 * one is connected. It is Recording from StartRecord until StopRecord.
 */
using System.IO;
using System.Linq;
using System.Threading;
using NorleZo.API.Remote.Recorder;
using NorleZo.ArtemiSuite.Recorder;
using NorleZo.Frontends.Source;
using Xunit;

namespace Recorder.Tests
{
    public class ControlRemoteServiceTests
    {
        private readonly NorleZo.Recorder.Recorder recorder = new NorleZo.Recorder.Recorder();
        private readonly ControlRemoteService service;

        public ControlRemoteServiceTests()
        {
            this.recorder.FrontendService.PlugIn(new FrontendInfo("SimFrontend", "Front A", "CH1"));
            // Front A and Front B differ in device type and in channel count; they are only
            // plugged in here, and each test connects one through the service or, in one test,
            // through FrontendService.
            this.recorder.FrontendService.PlugIn(new FrontendInfo("SimFrontendXL", "Front B", "CH1", "CH2"));
            this.service = new ControlRemoteService(this.recorder);
        }

        /// <summary>
        /// Null when no frontend is current; the test with an unknown name relies on this.
        /// </summary>
        private string connectedName => this.recorder.FrontendService.GetCurrentFrontend()?.Info.FriendlyName;

        [Fact]
        public void RemoteClient_ConnectsRecordsAndStops()
        {
            // The descriptors come in plug-in order, each giving the device type and the friendly
            // name.
            Assert.Equal(new[] { "SimFrontend/Front A", "SimFrontendXL/Front B" },
                this.service.GetAvailableFrontends().Select(f => f.DeviceType + "/" + f.Name));

            Assert.True(this.service.ConnectFrontend(new FrontendDescriptor { DeviceType = "SimFrontendXL", Name = "Front B" }));
            Assert.Equal("Front B", this.connectedName);
            // Connecting alone enables recording and puts the state at WaitingForTrigger.
            Assert.True(this.service.GetIsRecordingEnabled());
            Assert.Equal(RecordingState.WaitingForTrigger, this.service.GetRecordingState());

            this.service.StartRecord();
            // The pause gives the recording time to run, so GetRecordTime is above zero when it is
            // read.
            Thread.Sleep(20);
            Assert.Equal(RecordingState.Recording, this.service.GetRecordingState());
            Assert.False(this.service.GetIsRecordingEnabled());
            Assert.True(this.service.GetRecordTime() > 0);

            // StopRecord is checked with no pause: as soon as it returns, the state is back at
            // WaitingForTrigger and recording is enabled again.
            this.service.StopRecord();
            Assert.Equal(RecordingState.WaitingForTrigger, this.service.GetRecordingState());
            Assert.True(this.service.GetIsRecordingEnabled());
        }

        [Fact]
        public void ConnectFrontend_WithoutName_MatchesTheDeviceType()
        {
            // With no Name the frontend is picked by device type alone, and SimFrontendXL is the
            // type of Front B only.
            Assert.True(this.service.ConnectFrontend(new FrontendDescriptor { DeviceType = "SimFrontendXL" }));
            Assert.Equal("Front B", this.connectedName);
            Assert.Equal(RecordingState.WaitingForTrigger, this.service.GetRecordingState());
        }

        [Fact]
        public void ConnectFrontend_UnknownName_ReleasesTheConnectedFrontend()
        {
            // Front A is picked by name alone here; this call's result is not asserted.
            this.service.ConnectFrontend(new FrontendDescriptor { Name = "Front A" });

            Assert.False(this.service.ConnectFrontend(new FrontendDescriptor { DeviceType = "SimFrontend", Name = "Front C" }));
            // A failed connect does not keep the earlier frontend: none is current, recording is
            // disabled and the state falls back to Available.
            Assert.Null(this.connectedName);
            Assert.False(this.service.GetIsRecordingEnabled());
            Assert.Equal(RecordingState.Available, this.service.GetRecordingState());
        }

        [Fact]
        public void GetRecordTime_WhenNotRecording_IsZero()
        {
            this.service.ConnectFrontend(new FrontendDescriptor { Name = "Front A" });

            // A frontend is connected but no recording has started, so the time is exactly 0.
            Assert.Equal(0, this.service.GetRecordTime());
        }

        [Fact]
        public void ResultingFileName_FollowsBaseDirectoryAndPattern()
        {
            string dir = Path.Combine(Path.GetTempPath(), "runs");
            this.service.SetBaseDirectory(dir);
            this.service.SetFileNamePattern("Run1");

            Assert.Equal(dir, this.service.GetBaseDirectory());
            Assert.Equal("Run1", this.service.GetFileNamePattern());
            // The resulting name joins the base directory with the pattern plus the recorder's
            // recording extension, for example the temp folder's runs directory with Run1 and that
            // extension appended.
            Assert.Equal(Path.Combine(dir, "Run1" + NorleZo.Recorder.FilenameGeneration.RecordingExtension), this.service.GetResultingFileName());
        }

        [Fact]
        public void MonitoringAutoRangeAndExcitation_StartAndStopOnTheRecorder()
        {
            // Connected in the user interface, not through the service: auto-range finds it on first use.
            this.recorder.FrontendService.TryCreateFrontend(this.recorder.FrontendService.EnumerateAvailableFrontends(false).First());
            var frontend = this.recorder.FrontendService.GetCurrentFrontend();

            // All three starts run before any check, so the IsMeasuring assertion holds for their
            // combined effect and does not show which call set the frontend measuring.
            this.service.StartMonitoring();
            this.service.StartAutoRange();
            this.service.StartExcitation();
            Assert.True(this.recorder.Monitoring.IsMonitoring);
            Assert.True(frontend.IsMeasuring);
            Assert.True(this.recorder.ExcitationPlayer.Controller.IsPlaying);

            // The stops likewise run together, and then each of the three flags must be false
            // again.
            this.service.StopMonitoring();
            this.service.StopAutoRange();
            this.service.StopExcitation();
            Assert.False(this.recorder.Monitoring.IsMonitoring);
            Assert.False(frontend.IsMeasuring);
            Assert.False(this.recorder.ExcitationPlayer.Controller.IsPlaying);
        }

        [Fact]
        public void StartAutoRange_AfterReconnecting_MeasuresTheNewFrontend()
        {
            this.service.ConnectFrontend(new FrontendDescriptor { Name = "Front A" });
            // Keeps the Front A instance so the test can check that auto-range does not measure it
            // once Front B is connected.
            var first = this.recorder.FrontendService.GetCurrentFrontend();
            this.service.ConnectFrontend(new FrontendDescriptor { Name = "Front B" });

            this.service.StartAutoRange();

            Assert.False(first.IsMeasuring);
            Assert.True(this.recorder.FrontendService.GetCurrentFrontend().IsMeasuring);
        }
    }
}
