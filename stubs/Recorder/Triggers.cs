// Stand-in for the recorder library's triggers: start and stop trigger lists with their conditions and combination, and the channels a trigger may watch.
using System;
using System.Collections.Generic;
using System.Linq;
using NorleZo.Frontends.Source;

namespace NorleZo.Recorder
{
    public enum SlopeType
    {
        Rising,
        Falling,
    }

    public enum OperationType
    {
        Or,
        And,
    }

    public enum StartTriggerMode
    {
        SignalTrigger,
        TimeTrigger,
        LocationTrigger,
    }

    public enum StopTriggerMode
    {
        SignalTrigger,
        TimeTrigger,
        LocationTrigger,
        DurationTrigger,
    }

    public abstract class TriggerCondition
    {
    }

    public class SignalTriggerCondition : TriggerCondition
    {
        public SlopeType Slope { get; set; }
        public string SourceChannel { get; set; }
        public double Threshold { get; set; }
    }

    public class TimeTriggerCondition : TriggerCondition
    {
        public TimeSpan TimeOfDay { get; set; }
    }

    public class LocationTriggerCondition : TriggerCondition
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double MinDistance { get; set; }
    }

    public class DurationTriggerCondition : TriggerCondition
    {
        public double Duration { get; set; }
    }

    public abstract class Trigger
    {
        protected Trigger(TriggerCondition condition)
        {
            this.TriggerCondition = condition;
        }

        public TriggerCondition TriggerCondition { get; }
    }

    public class StartTrigger : Trigger
    {
        public StartTrigger(TriggerCondition condition) : base(condition)
        {
        }
    }

    public class StopTrigger : Trigger
    {
        public StopTrigger(TriggerCondition condition) : base(condition)
        {
        }
    }

    /// <summary>One sampled channel of the connected frontend, as a trigger source.</summary>
    public class ChannelReport
    {
        public ChannelReport(string name)
        {
            this.Name = name;
        }

        public string Name { get; }
    }

    public class SampledChannelReporter
    {
        private readonly FrontendService frontendService;

        public SampledChannelReporter(FrontendService frontendService)
        {
            this.frontendService = frontendService;
        }

        /// <summary>Lists the channels of the connected frontend; none without one.</summary>
        public IList<ChannelReport> CreateReport()
        {
            Frontend frontend = this.frontendService.GetCurrentFrontend();
            return frontend == null
                ? new List<ChannelReport>()
                : frontend.Info.ChannelNames.Select(n => new ChannelReport(n)).ToList();
        }
    }

    public class MultiTrigger
    {
        public MultiTrigger(FrontendService frontendService)
        {
            this.SampledChannelReporter = new SampledChannelReporter(frontendService);
        }

        public List<StartTrigger> StartTriggers { get; } = new List<StartTrigger>();
        public List<StopTrigger> StopTriggers { get; } = new List<StopTrigger>();
        public OperationType StartTriggerAlgebra { get; set; }
        public OperationType StopTriggerAlgebra { get; set; }

        /// <summary>Seconds relative to the trigger; negative values lie before it.</summary>
        public double Pretrigger { get; set; }

        public double PostTrigger { get; set; }

        public SampledChannelReporter SampledChannelReporter { get; }

        public StartTrigger AddStartTrigger(StartTriggerMode mode)
        {
            var trigger = new StartTrigger(createCondition(mode.ToString()));
            this.StartTriggers.Add(trigger);
            return trigger;
        }

        public StopTrigger AddStopTrigger(StopTriggerMode mode)
        {
            var trigger = new StopTrigger(createCondition(mode.ToString()));
            this.StopTriggers.Add(trigger);
            return trigger;
        }

        public void RemoveTrigger(Trigger trigger)
        {
            if (trigger is StartTrigger start)
                this.StartTriggers.Remove(start);
            else if (trigger is StopTrigger stop)
                this.StopTriggers.Remove(stop);
        }

        private static TriggerCondition createCondition(string mode)
        {
            switch (mode)
            {
                case "SignalTrigger":
                    return new SignalTriggerCondition();
                case "TimeTrigger":
                    return new TimeTriggerCondition();
                case "LocationTrigger":
                    return new LocationTriggerCondition();
                default:
                    return new DurationTriggerCondition();
            }
        }
    }
}

namespace NorleZo.Recorder.UpsNetwork.Trigger
{
    public static class TriggerConfigHelper
    {
        /// <summary>Sets the condition's source channel, found by name in the report, and its threshold.</summary>
        public static void Configure(SignalTriggerCondition condition, IList<ChannelReport> report, string sourceChannelName, double threshold)
        {
            ChannelReport channel = report.FirstOrDefault(c => c.Name == sourceChannelName);
            if (channel == null)
                throw new ArgumentException("No sampled channel named '" + sourceChannelName + "'.", nameof(sourceChannelName));
            condition.SourceChannel = channel.Name;
            condition.Threshold = threshold;
        }
    }
}
