/*
 * Drives TriggerRemoteService against a real Recorder and confirms each remote call by reading the
 * recorder's MultiTrigger directly. A table of setters, one per trigger kind, each varying a
 * single number, lets one theory cover all seven kinds; valueOf pulls that number back from
 * whichever condition type results. Start and stop triggers live in separate lists, and a setter's
 * index addresses the whole list, so kinds that share a direction compete for the same slots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorleZo.API.Remote.Recorder;
using NorleZo.ArtemiSuite.Recorder;
using NorleZo.Frontends.Source;
using NorleZo.Recorder;
using Xunit;
using SlopeType = NorleZo.API.Remote.Recorder.SlopeType;

namespace Recorder.Tests
{
    public class TriggerRemoteServiceTests
    {
        /// <summary>
        /// xUnit builds this class anew for each test, so every test gets its own recorder and
        /// service.
        /// </summary>
        private readonly NorleZo.Recorder.Recorder recorder = new NorleZo.Recorder.Recorder();
        private readonly TriggerRemoteService service;

        public TriggerRemoteServiceTests()
        {
            // The frontend has channels CH1 and CH2; the signal setters use CH2, and CH9 is absent
            // so it can provoke a fault.
            var front = new FrontendInfo("SimFrontend", "Front A", "CH1", "CH2");
            this.recorder.FrontendService.PlugIn(front);
            // The frontend is plugged in and created before the service is built, so its channels
            // are available to signal triggers.
            this.recorder.FrontendService.TryCreateFrontend(front);
            this.service = new TriggerRemoteService(this.recorder);
        }

        // Each kind of trigger: its setter taking one value, and that value read back from its condition.
        private static readonly Dictionary<string, Func<TriggerRemoteService, int, double, bool>> setters = new Dictionary<string, Func<TriggerRemoteService, int, double, bool>>
        {
            ["StartSignal"] = (s, i, v) => s.SetStartSignalTrigger(i, SlopeType.Rising, "CH2", v),
            ["StopSignal"] = (s, i, v) => s.SetStopSignalTrigger(i, SlopeType.Rising, "CH2", v),
            ["StartTime"] = (s, i, v) => s.SetStartTimeTrigger(i, (int)v, 0, 0),
            ["StopTime"] = (s, i, v) => s.SetStopTimeTrigger(i, (int)v, 0, 0),
            ["StartLocation"] = (s, i, v) => s.SetStartLocationTrigger(i, 48, 11, v),
            ["StopLocation"] = (s, i, v) => s.SetStopLocationTrigger(i, 48, 11, v),
            ["StopDuration"] = (s, i, v) => s.SetStopDurationTrigger(i, v),
        };

        /// <summary>
        /// Returns the number each setter varies; time uses TotalHours because the setter passes v
        /// as the hour with zero minutes and seconds, so v = 3 gives 03:00:00 and reads back as
        /// 3.0. Any other condition type is cast to a duration condition and would throw
        /// InvalidCastException if it were not one.
        /// </summary>
        private static double valueOf(TriggerCondition condition)
        {
            switch (condition)
            {
                case SignalTriggerCondition c: return c.Threshold;
                case TimeTriggerCondition c: return c.TimeOfDay.TotalHours;
                case LocationTriggerCondition c: return c.MinDistance;
                default: return ((DurationTriggerCondition)condition).Duration;
            }
        }

        /// <summary>
        /// Chooses the start or the stop list by the "Start" prefix, so both a kind name and a bare
        /// "Start" or "Stop" work.
        /// </summary>
        private List<double> values(string kind)
        {
            IEnumerable<Trigger> triggers = kind.StartsWith("Start") ? this.recorder.MultiTrigger.StartTriggers : (IEnumerable<Trigger>)this.recorder.MultiTrigger.StopTriggers;
            return triggers.Select(t => valueOf(t.TriggerCondition)).ToList();
        }

        [Fact]
        public void RemoteClient_SetsUpStartAndStopTriggers()
        {
            // Index 0 on an empty list appends the first trigger.
            Assert.True(this.service.SetStartSignalTrigger(0, SlopeType.Rising, "CH2", 0.5));
            Assert.True(this.service.SetStartTimeTrigger(1, 8, 30, 0));
            Assert.True(this.service.SetStopSignalTrigger(0, SlopeType.Falling, "CH1", -0.5));
            this.service.SetStartTriggerCombination(TriggerCombination.And);
            // A pre-trigger of 2 is read back as -2.0, while the post-trigger of 3 keeps its sign.
            this.service.SetPreTrigger(2);
            this.service.SetPostTrigger(3);

            MultiTrigger mt = this.recorder.MultiTrigger;
            Assert.Equal(2, this.service.GetStartTriggersCount());
            Assert.Equal(1, this.service.GetStopTriggersCount());
            var start = (SignalTriggerCondition)mt.StartTriggers[0].TriggerCondition;
            Assert.Equal(("CH2", 0.5, NorleZo.Recorder.SlopeType.Rising), (start.SourceChannel, start.Threshold, start.Slope));
            Assert.Equal(new TimeSpan(8, 30, 0), ((TimeTriggerCondition)mt.StartTriggers[1].TriggerCondition).TimeOfDay);
            var stop = (SignalTriggerCondition)mt.StopTriggers[0].TriggerCondition;
            Assert.Equal(("CH1", -0.5, NorleZo.Recorder.SlopeType.Falling), (stop.SourceChannel, stop.Threshold, stop.Slope));
            Assert.Equal(OperationType.And, mt.StartTriggerAlgebra);
            Assert.Equal((-2.0, 3.0), (mt.Pretrigger, mt.PostTrigger));
        }

        [Theory]
        [InlineData("StartSignal")]
        [InlineData("StopSignal")]
        [InlineData("StartTime")]
        [InlineData("StopTime")]
        [InlineData("StartLocation")]
        [InlineData("StopLocation")]
        [InlineData("StopDuration")]
        public void Set_PastTheEndAppends_AtAnExistingIndexChangesInPlace(string kind)
        {
            // Index 0 appends 1; index 5 lies past the end and appends 2 at position 1, not 5;
            // index 0 then replaces 1 with 3, leaving [3, 2].
            Assert.True(setters[kind](this.service, 0, 1));
            Assert.True(setters[kind](this.service, 5, 2));
            Assert.True(setters[kind](this.service, 0, 3));

            Assert.Equal(new[] { 3.0, 2.0 }, this.values(kind));
        }

        [Theory]
        [InlineData("StartSignal", "StartTime")]
        [InlineData("StartTime", "StartLocation")]
        [InlineData("StartLocation", "StartSignal")]
        [InlineData("StopSignal", "StopDuration")]
        [InlineData("StopTime", "StopSignal")]
        [InlineData("StopLocation", "StopTime")]
        [InlineData("StopDuration", "StopLocation")]
        public void Set_AtAnIndexOfAnotherKindGivesFalse_AtANegativeOneThrows(string kind, string other)
        {
            // Puts a trigger of a different kind, in the same direction's list, at index 0.
            setters[other](this.service, 0, 1);

            // The setter refuses to replace a trigger of another kind and returns false; values
            // reads the whole list, so [1.0] is the other kind's trigger left untouched.
            Assert.False(setters[kind](this.service, 0, 2));
            Assert.Equal(new[] { 1.0 }, this.values(kind));
            // A negative index throws rather than returning false.
            Assert.Throws<IndexOutOfRangeException>(() => setters[kind](this.service, -1, 2));
        }

        [Fact]
        public void SetSignalTrigger_OnAChannelTheFrontendLacks_Faults()
        {
            // Both start and stop signal setters reject a channel the frontend does not have.
            Assert.Throws<ArgumentException>(() => this.service.SetStartSignalTrigger(0, SlopeType.Rising, "CH9", 1));
            Assert.Throws<ArgumentException>(() => this.service.SetStopSignalTrigger(0, SlopeType.Rising, "CH9", 1));
        }

        [Fact]
        public void RemoveTrigger_RemovesAtTheIndex_OutOfRangeGivesFalse()
        {
            // Start holds [1, 2] and stop holds [3, 4] before any removal.
            setters["StartTime"](this.service, 0, 1);
            setters["StartTime"](this.service, 1, 2);
            setters["StopDuration"](this.service, 0, 3);
            setters["StopDuration"](this.service, 1, 4);

            Assert.True(this.service.RemoveStartTrigger(0));
            Assert.True(this.service.RemoveStopTrigger(1));
            Assert.Equal(new[] { 2.0 }, this.values("Start"));
            Assert.Equal(new[] { 3.0 }, this.values("Stop"));
            // Each list now holds one trigger, so index 1 is out of range and both calls return
            // false.
            Assert.False(this.service.RemoveStartTrigger(1));
            Assert.False(this.service.RemoveStopTrigger(1));
            // For a negative index the start side throws while the stop side returns false.
            Assert.Throws<IndexOutOfRangeException>(() => this.service.RemoveStartTrigger(-1));
            Assert.False(this.service.RemoveStopTrigger(-1));
            // The refused calls changed nothing, leaving one trigger in each list.
            Assert.Equal((1, 1), (this.service.GetStartTriggersCount(), this.service.GetStopTriggersCount()));
        }

        [Fact]
        public void TriggerCombinations_AreSetForStartAndStopApart()
        {
            // Each assertion pair shows that setting one direction's combination leaves the
            // other's as set.
            this.service.SetStartTriggerCombination(TriggerCombination.And);
            this.service.SetStopTriggerCombination(TriggerCombination.Or);
            Assert.Equal((OperationType.And, OperationType.Or), (this.recorder.MultiTrigger.StartTriggerAlgebra, this.recorder.MultiTrigger.StopTriggerAlgebra));

            this.service.SetStartTriggerCombination(TriggerCombination.Or);
            this.service.SetStopTriggerCombination(TriggerCombination.And);
            Assert.Equal((OperationType.Or, OperationType.And), (this.recorder.MultiTrigger.StartTriggerAlgebra, this.recorder.MultiTrigger.StopTriggerAlgebra));
        }
    }
}
