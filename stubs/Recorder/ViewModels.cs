// Stand-in for the recorder library's view models (configuration, tool window, online monitor and its analyses, property pages, measuring setup) and its settings: plain holders of what they are given.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows.Input;
using System.Xml.Linq;
using NorleZo.ApplicationFramework.Undo;
using NorleZo.Recorder.FlowControl.Core;
using NorleZo.Recorder.OnlineAnalysis;
using NorleZo.UI.Framework.Infrastructure;

namespace NorleZo.Recorder.UI.ViewModels
{
    public class RecorderConfigurationViewModel : ViewModelBase
    {
        public RecorderConfigurationViewModel(Recorder recorder, IEnumerable<IFlowItemProvider> flowItemProviders, IDocumentationService documentationService, bool isLicensedToEdit, ArtemiSuite.IUIThread uiThread, IObservable<string[]> recentFiles)
        {
            this.Recorder = recorder;
            this.FlowItemProviderStore = new FlowItemProviderStore(flowItemProviders);
            this.IsLicensedToEdit = isLicensedToEdit;
        }

        public Recorder Recorder { get; }
        public FlowItemProviderStore FlowItemProviderStore { get; }
        public bool IsLicensedToEdit { get; }
        public IUndoService UndoService { get; } = new NorleZo.Presentation.UI.Undo.PresentationUndoService();
        public TaskListViewModel TaskListViewModel { get; } = new TaskListViewModel();
    }

    public class TaskListViewModel : ViewModelBase
    {
        private readonly Subject<object> selectedItemChanged = new Subject<object>();
        private object selectedItem;

        public object SelectedItem
        {
            get { return this.selectedItem; }
            set
            {
                this.selectedItem = value;
                this.selectedItemChanged.OnNext(value);
            }
        }

        public IObservable<object> SelectedItemChanged => this.selectedItemChanged.AsObservable();

        public IReadOnlyList<string> RecentFiles { get; private set; } = new string[0];

        public void UpdateRecentFiles(IEnumerable<string> files)
        {
            this.RecentFiles = files.ToList();
        }
    }

    public class RecorderToolWindowViewModel : ViewModelBase
    {
        public RecorderToolWindowViewModel(Recorder recorder)
        {
            this.Recorder = recorder;
        }

        public Recorder Recorder { get; }
        public ICommand ShowConfiguration { get; set; }
        public ICommand ShowBargraphToolWindow { get; set; }
        public ICommand ShowOnlineMonitor { get; set; }
    }

    /// <summary>The state of one channel in a channel list: selected for the analysis or not.</summary>
    public class ChannelStateViewModel<TConfig> : NotifyPropertyChangedBase
    {
        private bool selectedForAnalysis;

        public ChannelStateViewModel(string id, string name, TConfig config)
        {
            this.ID = id;
            this.Name = name;
            this.Config = config;
        }

        public string ID { get; }
        public string Name { get; }
        public TConfig Config { get; }

        public bool SelectedForAnalysis
        {
            get { return this.selectedForAnalysis; }
            set { this.Set(ref this.selectedForAnalysis, value, nameof(this.SelectedForAnalysis)); }
        }
    }

    public class SingleValueViewModel : OnlineAnalysisContentVm
    {
        public SingleValueViewModel(object content)
        {
            this.Content = content;
        }

        public object Content { get; }
        public ObservableCollection<ChannelStateViewModel<UPS.SampledStreamConfig>> ChannelStates { get; } = new ObservableCollection<ChannelStateViewModel<UPS.SampledStreamConfig>>();
        public ObservableCollection<ChannelStateViewModel<UPS.SingleValueStreamConfig>> ControlChannelStates { get; } = new ObservableCollection<ChannelStateViewModel<UPS.SingleValueStreamConfig>>();
        public IEnumerable<OnlineAnalysisDescriptor> AvailableAnalyses { get; set; } = new OnlineAnalysisDescriptor[0];
        public OnlineAnalysisDescriptor SelectedAnalysis { get; set; }

        /// <summary>Publishes a channel whenever its selection changes.</summary>
        public IObservable<object> SelectionChangedObs =>
            this.ChannelStates.Cast<NotifyPropertyChangedBase>().Concat(this.ControlChannelStates).ToObservable()
                .SelectMany(c => Observable.FromEventPattern<System.ComponentModel.PropertyChangedEventArgs>(c, nameof(c.PropertyChanged)).Select(_ => (object)c));
    }

    public class BargraphViewModel : OnlineAnalysisContentVm
    {
    }

    public class OnlineDiagramViewModel : OnlineAnalysisContentVm
    {
        public string Title { get; set; }
    }

    /// <summary>The settings of one analysis, shown on the analysis property page.</summary>
    public class AnalyseViewModel : ViewModelBase
    {
        public bool HasSettings { get; set; }
    }

    /// <summary>An online content that runs an analysis; the analysis may change.</summary>
    public class OnlineAnalysisContentVm : ViewModelBase
    {
        private readonly BehaviorSubject<AnalyseViewModel> analysis;

        public OnlineAnalysisContentVm(AnalyseViewModel analysisViewModel)
        {
            this.analysis = new BehaviorSubject<AnalyseViewModel>(analysisViewModel);
        }

        /// <summary>A content whose analysis has no settings yet.</summary>
        protected OnlineAnalysisContentVm() : this(new AnalyseViewModel())
        {
        }

        public AnalyseViewModel AnalysisViewModel
        {
            get { return this.analysis.Value; }
            set { this.analysis.OnNext(value); }
        }

        /// <summary>Gives the current analysis on subscribe, then each new one.</summary>
        public IObservable<AnalyseViewModel> AnalysisChangedObs => this.analysis.AsObservable();
    }
}

namespace NorleZo.Recorder.UI.ViewModels.Online
{
    public class RecBargraphViewModel : ViewModelBase
    {
    }

    public class AnalysisChainTriggerVm : ViewModelBase
    {
        public AnalysisChainTriggerVm(AnalysisChainTrigger trigger)
        {
            this.Trigger = trigger;
        }

        public AnalysisChainTrigger Trigger { get; }
    }
}

namespace NorleZo.Recorder.UI.ViewModels.MeasurablePoints
{
    /// <summary>The active measurement case.</summary>
    public class CaseViewModelEx : ViewModelBase
    {
    }
}

namespace NorleZo.Recorder.UI.Online
{
    /// <summary>The online monitor's presentation of the recorder's analyses.</summary>
    public class OnlineViewModel : ViewModelBase, ApplicationFramework.IObservable
    {
        public NorleZo.Presentation.UI.Undo.PresentationUndoService UndoService { get; set; }
        public IList<OnlineAnalysisDescriptor> Analyses { get; private set; }
        public AnalysisChainTrigger AnalysisTrigger { get; private set; }
        public DataBinding.BindingManagerFactory BindingManagerFactory { get; private set; }
        public Recorder Recorder { get; private set; }
        public XElement Presentation { get; private set; }

        public void Init(IList<OnlineAnalysisDescriptor> analyses, AnalysisChainTrigger analysisTrigger, DataBinding.BindingManagerFactory bindingManagerFactory, Recorder recorder)
        {
            this.Analyses = analyses;
            this.AnalysisTrigger = analysisTrigger;
            this.BindingManagerFactory = bindingManagerFactory;
            this.Recorder = recorder;
        }

        public void CreateDefaultPresentation()
        {
            this.Presentation = new XElement("Presentation");
        }

        public XElement ToXml()
        {
            return new XElement("OnlineMonitor", this.Presentation);
        }

        public void FromXml(XElement xml)
        {
            this.Presentation = xml.Element("Presentation");
        }
    }
}

namespace NorleZo.Recorder.OnlineAnalysis
{
    public class OnlineAnalysisDescriptor
    {
        public string Name { get; set; }
    }

    /// <summary>Starts the analysis chain when its condition is met.</summary>
    public class AnalysisChainTrigger
    {
    }
}

namespace NorleZo.Recorder.UI.PropertyPage.ViewModels
{
    public class AnalogSensorChannelPropertyPageVm
    {
    }

    public class AnalogSensorPropertyPageVm
    {
    }

    public class BinaryEventChannelPpVm
    {
        public string Name { get; set; }
    }

    public class CanEventChannelPpVm
    {
        public string Name { get; set; }
    }

    public class FlexEventChannelPpVm
    {
        public string Name { get; set; }
    }
}

namespace NorleZo.Recorder.UI.PropertyPage
{
    /// <summary>A selection in the measurement setup with the view models that belong to it.</summary>
    public class MeasSetupSelection
    {
        public MeasSetupSelection(object channelViewModel, MeasuringSetup.UI.ViewModels.MeasurablePointsViewModel measurablePoints, UI.ViewModels.MeasurablePoints.CaseViewModelEx activeCase, object stopConditions)
        {
            this.ChannelViewModel = channelViewModel;
            this.MeasurablePoints = measurablePoints;
            this.ActiveCase = activeCase;
            this.StopConditions = stopConditions;
        }

        public object ChannelViewModel { get; }
        public MeasuringSetup.UI.ViewModels.MeasurablePointsViewModel MeasurablePoints { get; }
        public UI.ViewModels.MeasurablePoints.CaseViewModelEx ActiveCase { get; }
        public object StopConditions { get; }
    }

    public class RecorderConfigurationSelection
    {
        public RecorderConfigurationSelection(UI.ViewModels.RecorderConfigurationViewModel recorderConfiguration, object selection)
        {
            this.RecorderConfiguration = recorderConfiguration;
            this.Selection = selection;
        }

        public UI.ViewModels.RecorderConfigurationViewModel RecorderConfiguration { get; }
        public object Selection { get; }
    }

    public interface IFileViewerService
    {
    }
}

namespace NorleZo.MeasuringSetup.UI.ViewModels
{
    public class MeasurablePointsViewModel : ViewModelBase
    {
    }

    public class CoordSystemViewModel : ViewModelBase
    {
        public CoordSystemViewModel(Recorder.CoordSystem coordSystem, bool isEditable)
        {
            this.CoordSystem = coordSystem;
            this.IsEditable = isEditable;
        }

        public Recorder.CoordSystem CoordSystem { get; }
        public bool IsEditable { get; }
    }
}

namespace NorleZo.MeasuringSetup.UI.Controls
{
    public class MeasurablePointsViewControl : System.Windows.Controls.UserControl
    {
        public static string TitleSingleSelection => "Measurable Point";
    }
}

namespace NorleZo.Recorder
{
    public class RecorderSettings
    {
        public static RecorderSettings Default { get; } = new RecorderSettings();
    }
}

namespace NorleZo.Recorder.UI
{
    /// <summary>The settings page of the recorder; the host builds its view.</summary>
    public class RecorderSettingsUI
    {
    }
}
