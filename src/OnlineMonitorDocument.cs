/*
 * Hosts the recorder's online monitor as a shell document. It pairs an OnlineWindow view with an
 * OnlineViewModel bound to the recorder service's online analysis, trigger and recorder, saves and
 * loads the view model as XML, and hands the recorder's Monitoring to the audio player. Initialize
 * must run before OnOpened. A RestoreArchive call made before Initialize is held in pendingRestore
 * and replayed there in place of the default presentation. Initialize adds the file-path
 * subscription, the view model and the view's online content to one CompositeDisposable, which
 * OnClosed disposes.
 */
using NorleZo.ApplicationEnvironment;
using NorleZo.ApplicationFramework.Undo;
using NorleZo.ArtemiSuite.Recorder.Properties;
using NorleZo.ArtemiSuite.Shared.Module.Persistence;
using NorleZo.AudioPlayer;
using NorleZo.DataBinding;
using NorleZo.Recorder.UI.Online;
using NorleZo.Recorder.UI.ViewModels;
using NorleZo.StaticResources.UI;
using NorleZo.UI.Framework.Infrastructure;
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;

namespace NorleZo.ArtemiSuite.Recorder
{
    public class OnlineMonitorDocument : IDocument, IShellArea, IDocumentLifeCycle, IShellAreaLifeCycle,
        IObservableProvider, IOnlinePlayerClient, IPlayerClient, IPersistenceProvider, IUndoProvider, IRenamable
    {
        #region Imports
        [Import]
        private BindingManagerFactory bindingManagerFactory;

        [Import]
        private NorleZo.Recorder.IRecorderService recorderService;
        #endregion Imports


        private string documentName = "Online Monitor";
        private readonly System.Reactive.Subjects.Subject<string> documentNameChanged = new System.Reactive.Subjects.Subject<string>();
        private OnlineWindow view;
        private OnlineViewModel viewModel;
        private OnlineMonitorPersistanceHandler persistenceHandler;
        private readonly CompositeDisposable disposables = new CompositeDisposable();


        public OnlineMonitorDocument()
        {
            // This is built in the constructor, so the undo service exists before Initialize
            // creates the parts that share it. Initialize casts it back, so it must stay a
            // PresentationUndoService.
            UndoService = new NorleZo.Presentation.UI.Undo.PresentationUndoService();
        }


        #region IDocument

        public string Id { get; set; }

        /// <summary>
        /// This getter may create the view before Initialize runs, and Initialize then reuses that
        /// view.
        /// </summary>
        public FrameworkElement View => view ?? (view = new OnlineWindow());

        public void Initialize()
        {
            if (view == null) view = new OnlineWindow();

            viewModel = new OnlineViewModel();
            viewModel.UndoService = (NorleZo.Presentation.UI.Undo.PresentationUndoService)UndoService;
            // The handler reads the name through a delegate, so it always sees the current
            // DocumentName. It saves through SaveArchive, and its dirty state is built on the same
            // undo service.
            persistenceHandler = new OnlineMonitorPersistanceHandler(() => DocumentName, SaveArchive, new RecorderDirtyState(UndoService));
            // For example, a file path ending in Bench plus an extension gives the document the
            // name Bench.
            disposables.Add(persistenceHandler.FilePathChanged.Subscribe(fn => DocumentName = Path.GetFileNameWithoutExtension(fn)));

            viewModel.Init(recorderService.Recorder.OnlineAnalysis, recorderService.Recorder.AnalysisTrigger, bindingManagerFactory, recorderService.Recorder);
            try
            {
                // A restore requested before the view model existed runs here. The finally block
                // clears it even if it throws, so it can never run twice.
                if (pendingRestore != null)
                {
                    pendingRestore();
                }
                else
                {
                    viewModel.CreateDefaultPresentation();
                }
            }
            finally
            {
                pendingRestore = null;
            }
            

            view.DataContext = viewModel;
            disposables.Add(viewModel);
            disposables.Add(view.OnlineContent);

        }

        public string FactoryId => RecorderModule_Strings.RecorderOnlineMonitor_FactoryId;

        public string DocumentName
        {
            get { return documentName; }
            set 
            {
                this.documentName = value;
                this.documentNameChanged.OnNext(this.documentName);
            }
        }

        public IObservable<string> DocumentNameChanged => this.documentNameChanged;

        public ImageSource Image16 => NorleZo.StaticResources.UI.ImageSources.HeadRecorderMonitoring_16;
        #endregion IDocument

        public IPersistenceHandler PersistenceHandler => persistenceHandler;
        public NorleZo.ApplicationFramework.Undo.IUndoService UndoService { get; }

        #region IDocumentLifeCycle
        public void OnActivated() { }
        public void OnDeactivated() { }
        public void OnHidden() { }
        public void OnDisplayed() { }

        public void OnOpened()
        {
            // This needs the view model created in Initialize; if called earlier, it would pass
            // null.
            view.OnlineContent.Init(viewModel);
        }

        public void OnClosed()
        {
            disposables.Dispose();
        }

        public void OnClosing(ref bool cancel)
        {

        }
        #endregion IDocumentLifeCycle


        public void SaveArchive(string path)
        {
            viewModel.ToXml().Save(path);
        }

        private System.Action pendingRestore;

        public void RestoreArchive(string path, bool dropFileRelation = false, bool shouldBeDirty = false)
        {
            if (this.viewModel != null)
            {
                doRestore(path, dropFileRelation, shouldBeDirty);
            }
            else
            {
                // Only the last call made before Initialize is kept, because each deferred restore
                // overwrites the previous one.
                pendingRestore = () => doRestore(path, dropFileRelation, shouldBeDirty);
            }
        }

        private void doRestore(string path, bool dropFileRelation, bool shouldBeDirty)
        {
            var xml = XDocument.Load(path).Root;
            // Init is repeated before FromXml, so a restore into a document that is already
            // initialised binds the recorder objects again before the XML is applied.
            viewModel.Init(recorderService.Recorder.OnlineAnalysis, recorderService.Recorder.AnalysisTrigger, bindingManagerFactory, recorderService.Recorder);
            viewModel.FromXml(xml);

            // When dropFileRelation is true, the document is detached from the path and ClearFile
            // receives shouldBeDirty. Otherwise the loaded path becomes the document's file path.
            if (dropFileRelation)
            {
                persistenceHandler.ClearFile(shouldBeDirty);
            }
            else
            {
                persistenceHandler.FilePath = path;
            }
        }

        /// <summary>
        /// Renaming is allowed only while the document has no file. Before Initialize the handler
        /// is null, the comparison becomes null == false, and the result is false.
        /// </summary>
        public bool CanRename => this.PersistenceHandler?.HasFile == false;

        public void Rename(string name)
        {
            this.DocumentName = name;
        }

        #region IObservableProvider
        public ApplicationFramework.IObservable Observable => viewModel;
        #endregion IObservableProvider

        #region IPlayerClient

        string IPlayerClient.PlayerClientName => DocumentName;


        IAudioSource IOnlinePlayerClient.GetAudioSource()
        {
            return recorderService.Recorder.Monitoring;
        }

        void IOnlinePlayerClient.OnAssign(PlayerClientServices services)
        {
            recorderService.Recorder.Monitoring.AssignServices(services);
        }

        void IPlayerClient.OnWithdraw()
        {
            recorderService.Recorder.Monitoring.WithdrawServices();
        }
        #endregion IPlayerClient
    }
}
