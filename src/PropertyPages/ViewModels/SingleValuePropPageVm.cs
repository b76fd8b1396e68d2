/*
 * Backs a single-value property page by wrapping a SingleValueViewModel, exposing its sampled and
 * control channel selections and keeping one settings entry per SingleValueReporter announced by
 * the content. Reporters arrive on the dispatcher and are added to a lookup dictionary and to the
 * bound collection. They are removed again when their SetupChanged stream completes. Each
 * SingleValueSettingsVm copies the reporter's latest setup into fields and writes user edits of
 * the limits back through UpdateUserSetup. All subscriptions collect in one CompositeDisposable,
 * so disposing the page view model ends them together.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using NorleZo.Recorder.OnlineAnalysis;
using NorleZo.Recorder.UI.Presentation.Contents;
using NorleZo.Recorder.UI.ViewModels;
using NorleZo.UI.Framework.Infrastructure;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using NorleZo.UPS;

namespace NorleZo.ArtemiSuite.Recorder.PropertyPages.ViewModels
{
    class SingleValuePropPageVm : ViewModelBase
    {
        private readonly CompositeDisposable disposables = new CompositeDisposable();
        private readonly SingleValueViewModel singleValue;
        private readonly SingleValueContent svContent;
        /// <summary>
        /// Maps each reporter to its settings entry so the completion handler can find the entry to
        /// remove. If the same reporter is announced twice, Add throws.
        /// </summary>
        private readonly Dictionary<SingleValueReporter, SingleValueSettingsVm> viewModels;

        private ObservableCollection<SingleValueSettingsVm> svSettings;
        private SingleValueSettingsVm selectedItem;
        /// <summary>
        /// At most one of these two selections is held at a time, because setting either one clears
        /// the other.
        /// </summary>
        private ChannelStateViewModel<SampledStreamConfig> selectedChannelState;
        private ChannelStateViewModel<SingleValueStreamConfig> selectedControlState;

        public SingleValuePropPageVm(SingleValueViewModel singleValue)
        {
            this.singleValue = singleValue;
            // The cast throws InvalidCastException when the content is not a SingleValueContent,
            // so this view model works only with single-value content.
            this.svContent = (SingleValueContent)singleValue.Content;
            this.viewModels = new Dictionary<SingleValueReporter, SingleValueSettingsVm>();
            this.svSettings = new ObservableCollection<SingleValueSettingsVm>();

            // A selection change can alter every tri-state, flag and count property below, so all
            // of them are raised again. The event's payload is ignored.
            disposables.Add(singleValue.SelectionChangedObs.Subscribe((c) =>
            {
                OnPropertyChanged(nameof(SelectAllChannels));
                OnPropertyChanged(nameof(ChannelsSelected));
                OnPropertyChanged(nameof(SelectAllControlChannels));
                OnPropertyChanged(nameof(SelectionStatus));
                OnPropertyChanged(nameof(ControlSelectionStatus));
            }));

            // Reporters are handled through the dispatcher, so the bound ObservableCollection is
            // changed on the UI thread.
            disposables.Add(svContent.SingleValueObservable.ObserveOnDispatcher().Subscribe((reporter) =>
            {
                var settings = new SingleValueSettingsVm(reporter);
                disposables.Add(settings);
                viewModels.Add(reporter, settings);
                svSettings.Add(settings);
                // Setup values are ignored here because the settings entry tracks them itself.
                // Only completion matters: the entry is removed from the list before the map,
                // because the list removal looks the entry up in the map.
                disposables.Add(reporter.SetupChanged.ObserveOnDispatcher().Subscribe(
                    (setup) =>
                    {
                    },
                    () =>
                    {
                        svSettings.Remove(viewModels[reporter]);
                        viewModels.Remove(reporter);
                    }));
            }));
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            // Ends the selection and reporter subscriptions, the per-reporter setup subscriptions
            // and those of the settings entries.
            this.disposables.Dispose();
        }

        public ObservableCollection<SingleValueSettingsVm> SvSettings
        {
            get { return this.svSettings; }
        }

        public ObservableCollection<ChannelStateViewModel<SampledStreamConfig>> ChannelStates
        {
            get { return this.singleValue.ChannelStates; }
        }

        public ObservableCollection<ChannelStateViewModel<SingleValueStreamConfig>> ControlChannelStates
        {
            get { return this.singleValue.ControlChannelStates; }
        }

        public IEnumerable<OnlineAnalysisDescriptor> AvailableAnalyses
        {
            get { return this.singleValue.AvailableAnalyses; }
        }

        public OnlineAnalysisDescriptor SelectedAnalysis
        {
            get { return this.singleValue.SelectedAnalysis; }
            set
            {
                this.singleValue.SelectedAnalysis = value;
                OnPropertyChanged(nameof(SelectedAnalysis));
            }
        }

        public ChannelStateViewModel<SampledStreamConfig> SelectedChannelState
        {
            get { return this.selectedChannelState; }
            set
            {
                Set(ref this.selectedChannelState, value, nameof(SelectedChannelState));
                // The sampled channel is matched against the root channel of each setting's Id.
                // When nothing matches, FirstOrDefault gives null and nothing is selected.
                if(value != null)
                    this.SelectedItem = this.svSettings.FirstOrDefault(s => s.Id.GetRootChannelID() == value.ID);
                else
                    this.SelectedItem = null;

                // The field is cleared directly rather than through the property, so the other
                // setter's SelectedItem logic does not run and overwrite the match found above.
                this.selectedControlState = null;
                OnPropertyChanged(nameof(SelectedControlState));
            }
        }

        public ChannelStateViewModel<SingleValueStreamConfig> SelectedControlState
        {
            get { return this.selectedControlState; }
            set
            {
                Set(ref this.selectedControlState, value, nameof(SelectedControlState));
                // Control channels match on exact Id equality, not on the root channel.
                if (value != null)
                    this.SelectedItem = this.svSettings.FirstOrDefault(s => s.Id == value.ID);
                else
                    this.SelectedItem = null;

                // Cleared through the field for the same reason as in SelectedChannelState.
                this.selectedChannelState = null;
                OnPropertyChanged(nameof(SelectedChannelState));
            }
        }

        public SingleValueSettingsVm SelectedItem
        {
            get { return this.selectedItem; }
            set { Set(ref this.selectedItem, value, nameof(SelectedItem)); }
        }

        /// <summary>
        /// Tri-state value for a select-all box. It is true when every channel is selected, which
        /// includes an empty list because All is true there. It is null when only some are
        /// selected, for example 2 of 5, and false when none are.
        /// </summary>
        public bool? SelectAllChannels
        {
            get
            {
                if (this.singleValue.ChannelStates.All((c) => c.SelectedForAnalysis))
                    return true;
                else if (this.singleValue.ChannelStates.Any((c) => c.SelectedForAnalysis))
                    return null;
                else
                    return false;
            }
            set
            {
                // A null (mixed) value changes nothing; true or false is applied to every channel.
                if (value.HasValue)
                {
                    foreach (var c in this.singleValue.ChannelStates)
                    {
                        c.SelectedForAnalysis = value.Value;
                    }
                }
            }
        }

        public bool? SelectAllControlChannels
        {
            get
            {
                // Same three-way rule as SelectAllChannels, applied to the control channels.
                if (this.singleValue.ControlChannelStates.All((c) => c.SelectedForAnalysis))
                    return true;
                else if (this.singleValue.ControlChannelStates.Any((c) => c.SelectedForAnalysis))
                    return null;
                else
                    return false;
            }
            set
            {
                if (value.HasValue)
                {
                    foreach (var c in this.singleValue.ControlChannelStates)
                    {
                        c.SelectedForAnalysis = value.Value;
                    }
                }
            }
        }

        public bool ChannelsSelected
        {
            get
            {
                // True when at least one sampled or control channel is selected. Control channels
                // are checked only if no sampled channel is selected.
                if (!this.ChannelStates.Any((c) => c.SelectedForAnalysis))
                    return this.ControlChannelStates.Any((c) => c.SelectedForAnalysis);

                return true;
            }
        }

        public string SelectionStatus
        {
            get
            {
                // Selected count over total. For example, 3 selected out of 8 gives "3/8".
                return string.Format("{0}/{1}", this.ChannelStates.Count((c) => c.SelectedForAnalysis), this.ChannelStates.Count);
            }
        }

        public string ControlSelectionStatus
        {
            get
            {
                return string.Format("{0}/{1}", this.ControlChannelStates.Count((c) => c.SelectedForAnalysis), this.ControlChannelStates.Count);
            }
        }

        public bool HasControlChannels
        {
            // Computed on each read; this class raises no change notification for it.
            get { return this.ControlChannelStates.Count > 0; }
        }
    }

    /// <summary>
    /// Edits the user and warning limits of one reporter. Values are filled in from the reporter's
    /// SetupChanged stream, and user edits go back through UpdateUserSetup. Dispose ends the setup
    /// subscription.
    /// </summary>
    public class SingleValueSettingsVm : NotifyPropertyChangedBase, IDisposable
    {
        private SingleValueReporter reporter;
        private readonly IDisposable setupSubscription;
        private double min;
        private double max;
        private double warningMin;
        private double warningMax;
        private string name;
        private string id;

        public SingleValueSettingsVm(SingleValueReporter reporter)
        {
            this.reporter = reporter;

            // Each setup writes the backing fields directly rather than the setters, so incoming
            // values do not call UpdateUserSetup again. Id, SupportsMinMax and SupportsWarning are
            // updated without raising notifications.
            this.setupSubscription = reporter.SetupChanged.Subscribe((setup) =>
            {
                min = setup.UserMin;
                max = setup.UserMax;
                warningMin = setup.WarningMin;
                warningMax = setup.WarningMax;
                name = setup.Name;
                id = setup.Id;
                SupportsMinMax = setup.SupportsMinMax;
                SupportsWarning = setup.SupportsWarning;
                OnPropertyChanged(nameof(Min));
                OnPropertyChanged(nameof(Max));
                OnPropertyChanged(nameof(WarningMin));
                OnPropertyChanged(nameof(WarningMax));
                OnPropertyChanged(nameof(Name));
            });
        }

        public void Dispose()
        {
            this.setupSubscription.Dispose();
        }

        public string Id
        {
            get { return this.id; }
        }

        public string Name
        {
            get { return this.name; }
        }

        /// <summary>
        /// An open lower limit is stored as negative infinity and shown as NaN, and setting NaN
        /// stores negative infinity again. Changing 5 to NaN gives Abs(5 - (-∞)) = ∞, so an update
        /// is sent. Setting NaN when the value is already open gives Abs(-∞ - (-∞)) = NaN, and NaN
        /// &gt; epsilon is false, so nothing is sent.
        /// </summary>
        public double Min
        {
            get { return Double.IsNegativeInfinity(this.min) ? Double.NaN : this.min; }
            set
            {
                var v = Double.IsNaN(value) ? Double.NegativeInfinity : value;
                // Changes no larger than Single.Epsilon count as no change and are dropped. Each
                // accepted edit sends all four limits, so the other three current values are
                // resent with it.
                if (Math.Abs(this.min - v) > Single.Epsilon)
                {
                    this.min = v;
                    reporter.UpdateUserSetup(this.min, this.max, this.warningMin, this.warningMax);
                    OnPropertyChanged(nameof(Min));
                }
            }
        }

        /// <summary>
        /// Mirrors Min, with positive infinity as the open value.
        /// </summary>
        public double Max
        {
            get { return Double.IsPositiveInfinity(this.max) ? Double.NaN : this.max; }
            set
            {
                var v = Double.IsNaN(value) ? Double.PositiveInfinity : value;
                if (Math.Abs(this.max - v) > Single.Epsilon)
                {
                    this.max = v;
                    reporter.UpdateUserSetup(this.min, this.max, this.warningMin, this.warningMax);
                    OnPropertyChanged(nameof(Max));
                }
            }
        }

        /// <summary>
        /// Uses the same NaN and negative-infinity mapping as Min.
        /// </summary>
        public double WarningMin
        {
            get { return Double.IsNegativeInfinity(this.warningMin) ? Double.NaN : this.warningMin; }
            set
            {
                var v = Double.IsNaN(value) ? Double.NegativeInfinity : value;
                if (Math.Abs(this.warningMin - v) > Single.Epsilon)
                {
                    this.warningMin = v;
                    reporter.UpdateUserSetup(this.min, this.max, this.warningMin, this.warningMax);
                    OnPropertyChanged(nameof(WarningMin));
                }
            }
        }

        /// <summary>
        /// Uses the same NaN and positive-infinity mapping as Max.
        /// </summary>
        public double WarningMax
        {
            get { return Double.IsPositiveInfinity(this.warningMax) ? Double.NaN : this.warningMax; }
            set
            {
                var v = Double.IsNaN(value) ? Double.PositiveInfinity : value;
                if (Math.Abs(this.warningMax - v) > Single.Epsilon)
                {
                    this.warningMax = v;
                    reporter.UpdateUserSetup(this.min, this.max, this.warningMin, this.warningMax);
                    OnPropertyChanged(nameof(WarningMax));
                }
            }
        }

        /// <summary>
        /// Copied from each setup, and false until a setup sets them.
        /// </summary>
        public bool SupportsMinMax { get; private set; }
        public bool SupportsWarning { get; private set; }
    }
}
