using System;
using System.IO;
using System.Linq;
using NorleZo.API.Remote.Recorder;
using NorleZo.ArtemiSuite.Recorder;
using NorleZo.Frontends.Source;
using NorleZo.Recorder;
using Xunit;
using SlopeType = NorleZo.API.Remote.Recorder.SlopeType;

namespace Recorder.Tests
{
    public class ConfigurationRemoteServiceTests : IDisposable
    {
        private readonly NorleZo.Recorder.Recorder recorder = new NorleZo.Recorder.Recorder();
        private readonly ConfigurationRemoteService service;
        private readonly TriggerRemoteService triggers;
        private readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");

        public ConfigurationRemoteServiceTests()
        {
            var front = new FrontendInfo("SimFrontend", "Front A", "CH1");
            this.recorder.FrontendService.PlugIn(front);
            this.recorder.FrontendService.TryCreateFrontend(front);
            this.service = new ConfigurationRemoteService(this.recorder);
            this.triggers = new TriggerRemoteService(this.recorder);

            this.triggers.SetStartSignalTrigger(0, SlopeType.Falling, "CH1", 0.25);
            this.triggers.SetStartTimeTrigger(1, 8, 30, 0);
            this.triggers.SetStopDurationTrigger(0, 10);
            this.triggers.SetPreTrigger(2);
            this.recorder.FilenameGeneration.FilenamePattern = "Run1";
            this.service.Save(this.path);

            this.triggers.RemoveStartTrigger(0);
            this.triggers.SetStopDurationTrigger(0, 99);
            this.triggers.SetPreTrigger(5);
            this.recorder.FilenameGeneration.FilenamePattern = "Run2";
        }

        public void Dispose()
        {
            File.Delete(this.path);
        }

        private string savedTriggers()
        {
            MultiTrigger mt = this.recorder.MultiTrigger;
            var start = (SignalTriggerCondition)mt.StartTriggers[0].TriggerCondition;
            return string.Join(" ", mt.StartTriggers.Count, start.Slope, start.SourceChannel, start.Threshold,
                ((TimeTriggerCondition)mt.StartTriggers[1].TriggerCondition).TimeOfDay,
                ((DurationTriggerCondition)mt.StopTriggers.Single().TriggerCondition).Duration, mt.Pretrigger);
        }

        [Theory]
        [InlineData(false, "Run2")]
        [InlineData(true, "Run1")]
        public void LoadTriggerRestoresTheTriggersOnly_LoadAllTheFilePatternToo(bool all, string pattern)
        {
            if (all)
                this.service.LoadAll(this.path);
            else
                this.service.LoadTrigger(this.path);

            Assert.Equal("2 Falling CH1 0.25 08:30:00 10 -2", this.savedTriggers());
            Assert.Equal(pattern, this.recorder.FilenameGeneration.FilenamePattern);
        }

        [Theory]
        [InlineData("FrontendAndSensors")]
        [InlineData("FlowControl")]
        [InlineData("TaskList")]
        [InlineData("Excitation")]
        public void OtherLoads_LeaveTriggersAndFilePattern(string section)
        {
            typeof(ConfigurationRemoteService).GetMethod("Load" + section).Invoke(this.service, new object[] { this.path });

            Assert.Equal(new[] { 99.0 }, this.recorder.MultiTrigger.StopTriggers.Select(t => ((DurationTriggerCondition)t.TriggerCondition).Duration));
            Assert.Equal("Run2", this.recorder.FilenameGeneration.FilenamePattern);
        }
    }
}
