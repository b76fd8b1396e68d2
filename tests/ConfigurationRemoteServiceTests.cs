/*
 * Checks which parts of a saved recorder configuration each load method of
 * ConfigurationRemoteService brings back. The constructor saves a known state to a temp file:
 * Front A connected, two start triggers, one stop trigger of 10, pretrigger 2, pattern Run1 and
 * one analysis named Level. It then changes every one of those parts, so a restored value can be
 * told from a kept one. LoadTrigger and LoadAll are checked against the whole state. The other
 * loads are called by name through reflection, and only their triggers, pattern and frontend are
 * checked.
 */
using System;
using System.IO;
using System.Linq;
using NorleZo.API.Remote.Recorder;
using NorleZo.ArtemiSuite.Recorder;
using NorleZo.Frontends.Source;
using NorleZo.Recorder;
using NorleZo.Recorder.OnlineAnalysis;
using Xunit;
using SlopeType = NorleZo.API.Remote.Recorder.SlopeType;

namespace Recorder.Tests
{
    public class ConfigurationRemoteServiceTests : IDisposable
    {
        private readonly NorleZo.Recorder.Recorder recorder = new NorleZo.Recorder.Recorder();
        private readonly ConfigurationRemoteService service;
        private readonly TriggerRemoteService triggers;
        /// <summary>
        /// The Guid gives each test instance its own file; xUnit builds a new instance, and so a
        /// fresh recorder and file, for every test case and calls Dispose after it.
        /// </summary>
        private readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");

        public ConfigurationRemoteServiceTests()
        {
            var front = new FrontendInfo("SimFrontend", "Front A", "CH1");
            this.recorder.FrontendService.PlugIn(front);
            // TryCreateFrontend is what connects Front A, so the saved file records it as the
            // connected frontend.
            this.recorder.FrontendService.TryCreateFrontend(front);
            this.service = new ConfigurationRemoteService(this.recorder);
            this.triggers = new TriggerRemoteService(this.recorder);

            // Indexes 0 and 1 place two start triggers, and savedTriggers reads them back by these
            // positions: the signal trigger first, the time trigger second.
            this.triggers.SetStartSignalTrigger(0, SlopeType.Falling, "CH1", 0.25);
            this.triggers.SetStartTimeTrigger(1, 8, 30, 0);
            this.triggers.SetStopDurationTrigger(0, 10);
            this.triggers.SetPreTrigger(2);
            this.recorder.FilenameGeneration.FilenamePattern = "Run1";
            this.recorder.OnlineAnalysis.Add(new OnlineAnalysisDescriptor { Name = "Level" });
            // Save runs before the changes below, so the file holds this state; the analysis list
            // is cleared just after, so any analysis present later can only come from the file.
            this.service.Save(this.path);
            this.recorder.OnlineAnalysis.Clear();

            // From here every saved part is changed: start trigger 0 is removed, the stop duration
            // becomes 99, the pretrigger 5 and the pattern Run2, and Front B is connected in place
            // of Front A.
            this.triggers.RemoveStartTrigger(0);
            this.triggers.SetStopDurationTrigger(0, 99);
            this.triggers.SetPreTrigger(5);
            this.recorder.FilenameGeneration.FilenamePattern = "Run2";
            var other = new FrontendInfo("SimFrontend", "Front B", "CH1");
            this.recorder.FrontendService.PlugIn(other);
            this.recorder.FrontendService.TryCreateFrontend(other);
        }

        private string connectedFrontend => this.recorder.FrontendService.GetCurrentFrontend().Info.FriendlyName;

        public void Dispose()
        {
            File.Delete(this.path);
        }

        /// <summary>
        /// Flattens the trigger state into one line for a single comparison; it reads
        /// StartTriggers[1], casts each condition and calls Single on the stop triggers, so it
        /// throws unless a signal start trigger, a time start trigger and exactly one duration stop
        /// trigger are in place.
        /// </summary>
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
        public void LoadTriggerRestoresTheTriggersOnly_LoadAllTheFilePatternFrontendAndAnalysesToo(bool all, string pattern)
        {
            if (all)
                this.service.LoadAll(this.path);
            else
                this.service.LoadTrigger(this.path);

            // SetPreTrigger(2) reads back as a Pretrigger of -2; 0.25 is turned into text with the
            // current culture, so this string expects a point as decimal separator.
            Assert.Equal("2 Falling CH1 0.25 08:30:00 10 -2", this.savedTriggers());
            Assert.Equal(pattern, this.recorder.FilenameGeneration.FilenamePattern);
            Assert.Equal(all ? "Front A" : "Front B", this.connectedFrontend);
            // The analyses were cleared after saving, so Level proves that LoadAll read them from
            // the file, while LoadTrigger leaves the list empty.
            Assert.Equal(all ? new[] { "Level" } : new string[0], this.recorder.OnlineAnalysis.Select(a => a.Name));
        }

        [Theory]
        [InlineData("FrontendAndSensors", "Front A")]
        [InlineData("FlowControl", "Front B")]
        [InlineData("TaskList", "Front B")]
        [InlineData("Excitation", "Front B")]
        public void OtherLoads_LeaveTriggersAndFilePattern_FrontendAndSensorsReconnectsTheSavedFrontend(string section, string frontend)
        {
            // Calls LoadFrontendAndSensors, LoadFlowControl, LoadTaskList or LoadExcitation with
            // the file path; an error thrown inside the load reaches the test wrapped in a
            // TargetInvocationException.
            typeof(ConfigurationRemoteService).GetMethod("Load" + section).Invoke(this.service, new object[] { this.path });

            // 99 and Run2 are the changed values, so none of these loads restores the triggers or
            // the file pattern; only FrontendAndSensors brings back Front A.
            Assert.Equal(new[] { 99.0 }, this.recorder.MultiTrigger.StopTriggers.Select(t => ((DurationTriggerCondition)t.TriggerCondition).Duration));
            Assert.Equal("Run2", this.recorder.FilenameGeneration.FilenamePattern);
            Assert.Equal(frontend, this.connectedFrontend);
        }
    }
}
