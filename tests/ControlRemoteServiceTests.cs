using NorleZo.API.Remote.Recorder;
using NorleZo.ArtemiSuite.Recorder;
using NorleZo.Frontends.Source;
using Xunit;

namespace Recorder.Tests
{
    public class ControlRemoteServiceTests
    {
        [Fact]
        public void ConnectFrontend_WithoutName_MatchesTheDeviceType()
        {
            var recorder = new NorleZo.Recorder.Recorder();
            recorder.FrontendService.PlugIn(new FrontendInfo("SimFrontend", "Front A", "CH1"));
            var service = new ControlRemoteService(recorder);

            Assert.True(service.ConnectFrontend(new FrontendDescriptor { DeviceType = "SimFrontend" }));
            Assert.Equal(RecordingState.WaitingForTrigger, service.GetRecordingState());
        }
    }
}
