/*
 * Hosts the recorder configuration editor as a shell document. MEF fills the imported services,
 * OnImportsSatisfied builds the flow item provider list, and Initialize, which relies on that
 * list, creates the view model, the persistence handler and the view and collects its
 * subscriptions in one CompositeDisposable that OnClosed clears. A restore requested before
 * Initialize is kept as a pending action and run inside Initialize, because deserializing needs
 * the view model's FlowItemProviderStore. The document name follows the handler's file path, and
 * recent file entries go both to the task list view model and to a replay subject the view model
 * reads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Media;
using NorleZo.ApplicationFramework;
using NorleZo.ApplicationFramework.Undo;
using NorleZo.ArtemiSuite.Commands;
using NorleZo.ArtemiSuite.Recorder.FlowControl;
using NorleZo.ArtemiSuite.Recorder.Properties;
using NorleZo.ArtemiSuite.Shared.UI;
using NorleZo.ApplicationFramework.Commands;
using NorleZo.AudioPlayer;
using NorleZo.Frontends.Source;
using NorleZo.MeasuringSetup.Sensors;
using NorleZo.Recorder;
using NorleZo.Recorder.FlowControl.Core;
using NorleZo.StaticResources;
using NorleZo.UGS;
using NorleZo.UI.Framework.Dialog;
using NorleZo.UPS.Apps.Tools.ProgressPresentation;
using NorleZo.Recorder.UI;
using NorleZo.Recorder.UI.ViewModels;
using IDocumentationService = NorleZo.Recorder.UI.IDocumentationService;
using IPersistenceProvider = NorleZo.ApplicationFramework.IPersistenceProvider;
using IUndoProvider = NorleZo.ApplicationFramework.Undo.IUndoProvider;

namespace NorleZo.ArtemiSuite.Recorder
{
    public class ConfigurationDocument : IDocument, IPartImportsSatisfiedNotification, IEditCommandAcceptorProvider, IOnlinePlayerClient, ISensorLibraryClient, IUndoProvider, IPersistenceProvider, IObservableProvider, IRenamable
    {
        public ConfigurationDocument()
        {
            // The subject must exist before DocumentName is assigned, because the setter calls
            // OnNext on it and would throw a NullReferenceException otherwise.
            documentNameChanged = new Subject<string>();
            DocumentName = "Recorder Configuration";
            disposables = new CompositeDisposable();
        }

        public string Id { get; set; }

        public System.Windows.FrameworkElement View
        {
            // The window is created lazily on first read; Observable and the sensor library
            // callbacks use the field directly, so they rely on View having been read first, which
            // Initialize does.
            get { return view ?? (view = new ConfigurationWindow()); }
        }

        public string FactoryId
        {
            get { return RecorderModule_Strings.RecorderConfiguration_FactoryId; }
        }

        public string DocumentName
        {
            get { return documentName; }
            set
            {
                documentName = value;
                // Every assignment is pushed, even one that repeats the current name.
                documentNameChanged.OnNext(documentName);
            }
        }
        public IObservable<string> DocumentNameChanged { get { return documentNameChanged.AsObservable(); } }

        public ImageSource Image16
        {
            get
            {
                return StaticResources.UI.ImageSources.HeadRecorderConfig_16;
            }
        }

        /// <summary>
        /// Must run after OnImportsSatisfied, since it passes externalFlowItemProviders and the
        /// imported services into the view model.
        /// </summary>
        public void Initialize()
        {
            var recorder = this.recorderService.Recorder;
            var documentationService = new DocumentationService(sessionEnvironment, templateDocumentationService);
            // A missing license service yields false, so the configuration opens without edit
            // rights.
            bool isLicensedToEdit = licenseQuery?.IsLicensed(ProductCode.ASM_14_RecorderConfigurationEditing) ?? false;
            this.configViewModel = new RecorderConfigurationViewModel(recorder, externalFlowItemProviders, documentationService, isLicensedToEdit, threadingService.UIThread, recentFilesSubject.AsObservable());
            // The name getter reads the field at call time, so a later rename changes the name the
            // save dialog suggests; the dirty state follows the view model's undo service.
            this.persistenceHandler = new ConfigurationPersistanceHandler(() => this.documentName, this.SaveArchive, new RecorderDirtyState(configViewModel.UndoService));

            // A path whose file name is Run1 plus an extension renames the document to Run1;
            // ClearFile writes the field directly, raises nothing and so keeps the name.
            disposables.Add(PersistenceHandler.FilePathChanged.Subscribe((fn) =>
            {
                DocumentName = Path.GetFileNameWithoutExtension(fn);
            }));
            disposables.Add(configViewModel);

            // The handler and view model exist at this point, so a restore deferred by
            // RestoreArchive can now run; the finally drops it even when it throws, so it never
            // runs twice, while the exception still leaves Initialize.
            try
            {
                this.pendingRestore?.Invoke();
            }
            finally
            {
                this.pendingRestore = null;
            }

            this.View.DataContext = this.configViewModel;
            // Reading the field is valid here because the View getter on the line above has just
            // created the window.
            this.EditCommandAcceptor = this.view.EditCommandAcceptor;

            disposables.Add(recorder.FrontendService.FrontendChanged.Subscribe(
                fe =>
                {
                    // A null frontend is ignored; any other value shows the recorder tool window
                    // through the shared command RecorderModule registers.
                    if (fe != null)
                        sharedCommandManager.ExecuteCommand(SharedCommands.Recorder_RecorderToolWindow);
                }));

            // The history is an optional import; entries are pushed once now and again on each
            // change.
            if (recentFileHistory != null)
            {
                this.updateRecentFilesHistories();
                disposables.Add(recentFileHistory.EntriesChanged.Subscribe(_ =>
                {
                    this.updateRecentFilesHistories();
                }));
            }
        }

        public IPersistenceHandler PersistenceHandler { get { return this.persistenceHandler; } }

        public ApplicationFramework.Undo.IUndoService UndoService
        {
            get { return this.configViewModel?.UndoService; }
        }

        /// <summary>
        /// True only when a handler exists and has no file: before Initialize the handler is null,
        /// and null compared with false gives false.
        /// </summary>
        public bool CanRename { get { return this.PersistenceHandler?.HasFile == false; } }

        public void Rename(string name)
        {
            DocumentName = name;
        }

        /// <summary>
        /// Passed to the persistence handler as its save delegate, so every save path ends here
        /// with the path the handler chooses.
        /// </summary>
        public void SaveArchive(string path)
        {
            RecorderSerialization.Serialize(this.recorderService.Recorder, this.configViewModel.FlowItemProviderStore, path);
        }

        /// <summary>
        /// Before Initialize the restore is deferred, and a second early call overwrites the first,
        /// so only the last request runs.
        /// </summary>
        public void RestoreArchive(string path, bool dropFileRelation = false, bool shouldBeDirty = false)
        {
            if (this.configViewModel != null)
            {
                this.doRestore(path, dropFileRelation, shouldBeDirty);
            }
            else
            {
                this.pendingRestore = () => this.doRestore(path, dropFileRelation, shouldBeDirty);
            }
        }

        #region IShellAreaLifeCycle, IShellLifeCycle

        public void OnActivated()
        {
        }

        public void OnDeactivated()
        {
        }

        public void OnHidden()
        {
        }

        public void OnDisplayed()
        {
        }

        public void OnOpened()
        {
        }

        public void OnClosed()
        {
            this.View.DataContext = null;
            // Clearing disposes every subscription and the view model, which Initialize added to
            // the same collection.
            this.disposables.Clear();
        }

        public void OnClosing(ref bool cancel)
        {
        }

        #endregion

        /// <summary>
        /// With no component model the list stays empty; otherwise the built-in provider comes
        /// first, followed by each extension provider.
        /// </summary>
        public void OnImportsSatisfied()
        {
            var providers = new List<IFlowItemProvider>();
            if (this.componentModel != null)
            {
                // The progress factory reads Id when a progress is created, not now, so an Id
                // assigned later is still used.
                var artemiSuiteProvider = new ArtemiSuiteItemProvider(recorderService.Recorder,
                    title => this.progressCreator.Create(this.Id, title)
                    );
                componentModel?.SatisfyImports(artemiSuiteProvider);
                providers.Add(artemiSuiteProvider);

                foreach (var extensionProvider in extensionFlowItems)
                {
                    providers.Add(extensionProvider);
                }
            }
            this.externalFlowItemProviders = providers.ToArray();
        }

        [Import]
        IRecorderService recorderService;

        [Import]
        IComponentModel componentModel;

        [Import]
        ISharedCommandManager sharedCommandManager;

        /// <summary>
        /// May stay null; updateRecentFilesHistories and Initialize both check for that.
        /// </summary>
        [Import(typeof(IRecentFileHistory), AllowDefault = true)]
        private IRecentFileHistory recentFileHistory = null;


        [Import]
        ISessionEnvironment sessionEnvironment;

        [Import]
        ILicenseQuery licenseQuery;

        [Import]
        private IThreadingService threadingService;

        /// <summary>
        /// May be null and is then passed as such to DocumentationService.
        /// </summary>
        [Import(AllowDefault = true)]
        ITemplateDocumentationService templateDocumentationService;

        [Import]
        private IProgressCreator progressCreator;

        [ImportMany]
        IEnumerable<IFlowItemProvider> extensionFlowItems;

        private ConfigurationWindow view;
        private string documentName;
        private readonly Subject<string> documentNameChanged;
        private RecorderConfigurationViewModel configViewModel;
        private ConfigurationPersistanceHandler persistenceHandler;
        private IEnumerable<IFlowItemProvider> externalFlowItemProviders;
        /// <summary>
        /// Holds a restore requested before the view model existed; Initialize runs and clears it.
        /// </summary>
        private Action pendingRestore;
        private readonly CompositeDisposable disposables;

        /// <summary>
        /// Replays the latest array, so a subscriber that arrives after the last change still
        /// receives the current list.
        /// </summary>
        private readonly ReplaySubject<string[]> recentFilesSubject = new ReplaySubject<string[]>(1);

        public ApplicationFramework.IObservable Observable
        {
            get { return view.Observable; }
        }

        public IEditCommandAcceptor EditCommandAcceptor { get; set; }

        private void doRestore(string path, bool dropFileRelation, bool shouldBeDirty)
        {
            // Restores the task list, frontend, autodeactivation, online monitor and audio device
            // parts of the archive into the recorder.
            RecorderSerialization.Deserialize(this.recorderService.Recorder, this.configViewModel.FlowItemProviderStore, path, RecorderSerialization.RecorderArchiveFlags.TaskList | RecorderSerialization.RecorderArchiveFlags.Frontend | RecorderSerialization.RecorderArchiveFlags.Autodeactivation | RecorderSerialization.RecorderArchiveFlags.OnlineMonitor | RecorderSerialization.RecorderArchiveFlags.AudioDevice);
            // Dropping the relation leaves the content loaded but tied to no file, so the next
            // Save asks for a path; otherwise the path becomes the file path, which also renames
            // the document through FilePathChanged.
            if (dropFileRelation)
            {
                this.persistenceHandler.ClearFile(shouldBeDirty);
            }
            else
            {
                this.persistenceHandler.FilePath = path;
            }
        }

        void ISensorLibraryClient.OnAssign(SensorLibraryService sensorLibraryService)
        {
            // Relies on the view field having been created by Initialize.
            this.view.SensorLibService = sensorLibraryService;
        }

        void ISensorLibraryClient.OnWithdraw()
        {
            this.view.SensorLibService = null;
        }

        string NorleZo.AudioPlayer.IPlayerClient.PlayerClientName
        {
            get { return this.DocumentName; }
        }

        IAudioSource IOnlinePlayerClient.GetAudioSource()
        {
            // The recorder's monitoring object serves as the audio source and receives or releases
            // the player services below.
            return this.recorderService.Recorder.Monitoring;
        }

        void IOnlinePlayerClient.OnAssign(PlayerClientServices services)
        {
            this.recorderService.Recorder.Monitoring.AssignServices(services);
        }

        void NorleZo.AudioPlayer.IPlayerClient.OnWithdraw()
        {
            this.recorderService.Recorder.Monitoring.WithdrawServices();
        }

        private void updateRecentFilesHistories()
        {
            if (this.recentFileHistory == null)
                return;

            // Only paths ending with the task list extension, compared case-insensitively, go to
            // the task list view model, while the subject receives every path.
            var recentTaskListsWithHierarchy = this.recentFileHistory.Entries
                .Select(entry => entry.FullPath)
                .Where(path => path.EndsWith(FileTypes.RecorderTaskList.Extension, StringComparison.CurrentCultureIgnoreCase));

            // Before Initialize the view model is null and this step is skipped, but the subject
            // is still updated.
            this.configViewModel?.TaskListViewModel?.UpdateRecentFiles(recentTaskListsWithHierarchy);

            var files = this.recentFileHistory.Entries.Select(e => e.FullPath).ToArray();
            this.recentFilesSubject.OnNext(files);
        }
    }
}
