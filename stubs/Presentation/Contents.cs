// Stand-in for the presentation library's single-value content: a table of readout rows, each with its value and setup.
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using NorleZo.UPS;

namespace NorleZo.Recorder.UI.Presentation.Contents
{
    /// <summary>The setup of one readout row: channel, user limits and warning limits.</summary>
    public class SingleValueSetup
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public ValueRange Range { get; set; }
        public bool Enabled { get; set; }
        public Quantity Quantity { get; set; }
        public double UserMin { get; set; } = double.NegativeInfinity;
        public double UserMax { get; set; } = double.PositiveInfinity;
        public double WarningMin { get; set; } = double.NegativeInfinity;
        public double WarningMax { get; set; } = double.PositiveInfinity;
        public bool SupportsMinMax { get; set; } = true;
        public bool SupportsWarning { get; set; } = true;

        internal SingleValueSetup Copy()
        {
            return (SingleValueSetup)this.MemberwiseClone();
        }
    }

    /// <summary>One readout row: its last value and its setup, which it publishes on every change.</summary>
    public class SingleValueReporter
    {
        private readonly BehaviorSubject<SingleValueSetup> setupChanged;

        public SingleValueReporter(SingleValueSetup setup)
        {
            this.setupChanged = new BehaviorSubject<SingleValueSetup>(setup);
        }

        public float Value { get; private set; } = float.NaN;

        public IObservable<SingleValueSetup> SetupChanged => this.setupChanged.AsObservable();

        private SingleValueSetup Setup => this.setupChanged.Value;

        public void SetValue(float value)
        {
            this.Value = value;
        }

        public void UpdateChannelSetup(string name, ValueRange range, bool enabled, Quantity quantity)
        {
            SingleValueSetup setup = this.Setup.Copy();
            setup.Name = name;
            setup.Range = range;
            setup.Enabled = enabled;
            setup.Quantity = quantity;
            this.setupChanged.OnNext(setup);
        }

        public void UpdateUserSetup(double userMin, double userMax, double warningMin, double warningMax)
        {
            SingleValueSetup setup = this.Setup.Copy();
            setup.UserMin = userMin;
            setup.UserMax = userMax;
            setup.WarningMin = warningMin;
            setup.WarningMax = warningMax;
            this.setupChanged.OnNext(setup);
        }

        internal void Complete()
        {
            this.setupChanged.OnCompleted();
        }
    }

    /// <summary>A table of single-value readouts, one row per reporter.</summary>
    public class SingleValueContent
    {
        // Replayed so that a page opened later still gets the rows that exist; removed rows are filtered out.
        private readonly ReplaySubject<SingleValueReporter> added = new ReplaySubject<SingleValueReporter>();
        private readonly List<SingleValueReporter> reporters = new List<SingleValueReporter>();

        public IObservable<SingleValueReporter> SingleValueObservable => this.added.Where(this.reporters.Contains);

        public SingleValueReporter Add(string id, string name, ValueRange range, bool enabled, Quantity quantity)
        {
            var reporter = new SingleValueReporter(new SingleValueSetup { Id = id, Name = name, Range = range, Enabled = enabled, Quantity = quantity });
            this.reporters.Add(reporter);
            this.added.OnNext(reporter);
            return reporter;
        }

        public void Remove(SingleValueReporter reporter)
        {
            if (this.reporters.Remove(reporter))
                reporter.Complete();
        }
    }
}
