/*
 * Registers the recorder features with the shell. Initialize validates the basic framework license
 * and only registers anything when data acquisition is licensed. For both the configuration and
 * the online monitor document it registers the factory, a new-document command, a file loader and,
 * when the registry was imported, a workbook persister. It then registers the bargraph and
 * recorder tool windows with commands that show them, and adds three remote services when remote
 * access is available. Dispose does nothing.
 */
using System.ComponentModel.Composition;
using NorleZo.API.Remote.Recorder;
using NorleZo.ApplicationFramework.Commands;
using NorleZo.ArtemiSuite.Commands;
using NorleZo.ArtemiSuite.Recorder.ToolWindows;
using NorleZo.ArtemiSuite.Shared.Module;
using NorleZo.ArtemiSuite.Shared.Module.Commands;
using NorleZo.DataBinding;
using NorleZo.Recorder;
using NorleZo.StaticResources;
using NorleZo.StaticResources.UI;

namespace NorleZo.ArtemiSuite.Recorder
{
    [Export(typeof(IModule))]
    public class RecorderModule : ModuleBase
    {
        public override string FriendlyName { get { return NorleZo.ArtemiSuite.Recorder.Properties.RecorderModule_Strings.Recorder_FriendlyName; } }

        public override void Initialize()
        {
            this.licenseQuery.Validate(ProductCode.ASM_00_BasicFramework);
            // Without the data acquisition license no factory, command, loader, tool window or
            // remote service is registered.
            if (this.licenseQuery.IsLicensed(ProductCode.ASM_04_DataAquisition))
            {
                this.documentCreation.RegisterFactory(this.configurationDocumentFactory);

                // This command is registered under Recorder_Configuration and creates documents
                // through the same factory the loaders use.
                NewDocumentCommand cmd = new NewDocumentCommand(documentManager, this.configurationDocumentFactory, null);
                sharedCommandManager.RegisterCommand(SharedCommands.Recorder_Configuration, cmd);

                // A null filter text or extension becomes an empty string before it is passed to
                // the loader.
                var fileLoader = new DocumentFileLoader(this.configurationDocumentFactory, FileTypes.AsRecorderConfiguration.FilterText ?? "", FileTypes.AsRecorderConfiguration.StarredExtension ?? "");
                this.fileLoadManager.RegisterLoader(fileLoader);

                // The registry is an optional import; without it, documents of this kind get no
                // workbook persister.
                this.workbookPersistenceRegistry?.RegisterDocumentPersister(new ConfigurationWorkbookPersister(this.configurationDocumentFactory));

                this.documentCreation.RegisterFactory(this.onlineDocumentFactory);

                NewDocumentCommand onlineMonitorCommand = new NewDocumentCommand(documentManager, this.onlineDocumentFactory, null);
                sharedCommandManager.RegisterCommand(SharedCommands.Recorder_OnlineMonitor, onlineMonitorCommand);

                var onlineFileLoader = new DocumentFileLoader(this.onlineDocumentFactory, FileTypes.AsRecorderOnlineMonitorSettings.FilterText ?? "", FileTypes.AsRecorderOnlineMonitorSettings.StarredExtension ?? "");
                this.fileLoadManager.RegisterLoader(onlineFileLoader);

                this.workbookPersistenceRegistry?.RegisterDocumentPersister(new OnlineMonitorWorkbookPersister(this.onlineDocumentFactory));

                this.bargraphToolWindow = new BargraphToolWindow(this.sharedCommandManager, this.bindingManagerFactory.Create(), this.recorderService);
                // The string key identifies the window to the tool window manager; the bargraph
                // docks in the upper area.
                this.toolWindowManager.Register("RecorderBargraph", this.bargraphToolWindow, DockLocation.Upper);

                ShowToolWindowCommand showBargraphCommand = new ShowToolWindowCommand(this.toolWindowManager, this.bargraphToolWindow, null);
                sharedCommandManager.RegisterCommand(SharedCommands.Recorder_BargraphToolWindow, showBargraphCommand);

                // This window also gets the recent recordings service besides the recorder
                // service.
                this.recorderToolWindow = new RecorderToolWindow(this.sharedCommandManager, this.recorderService, this.recentRecordings);
                toolWindowManager.Register("RecorderController", recorderToolWindow, DockLocation.Left);

                ShowToolWindowCommand showRecorderCommand = new ShowToolWindowCommand(this.toolWindowManager, this.recorderToolWindow, NorleZo.StaticResources.UI.ImageSources.HeadRecorder_48);
                // ConfigurationDocument runs this same command whenever the recorder gets a
                // non-null frontend.
                sharedCommandManager.RegisterCommand(SharedCommands.Recorder_RecorderToolWindow, showRecorderCommand);

                // Remote access is optional; when present, control, trigger and configuration
                // services all wrap the one shared recorder.
                if (this.remoteAccessService != null)
                {
                    this.remoteAccessService.AddService<IControl>(new ControlRemoteService(this.recorderService.Recorder));
                    this.remoteAccessService.AddService<ITrigger>(new TriggerRemoteService(this.recorderService.Recorder));
                    remoteAccessService.AddService<IConfiguration>(new ConfigurationRemoteService(this.recorderService.Recorder));
                }
            }
        }

        public override void Dispose()
        {
        }

        #region dependencies

        [Import]
        IDocumentManager documentManager;

        [Import]
        IDocumentCreation documentCreation;

        [Import]
        ISharedCommandManager sharedCommandManager;

        [Import]
        ILicenseQuery licenseQuery;

        [Import]
        IToolWindowManager toolWindowManager;

        [Import]
        IRecorderService recorderService;

        [Import]
        IFileLoadManager fileLoadManager;

        [Import]
        private ConfigurationDocumentFactory configurationDocumentFactory;

        [Import]
        OnlineMonitorDocumentFactory onlineDocumentFactory;

        [Import(AllowDefault = true)]
        IWorkbookPersistenceRegistry workbookPersistenceRegistry;

        [Import]
        BindingManagerFactory bindingManagerFactory;

        [Import]
        IRecentRecordings recentRecordings;

        [Import(AllowDefault = true)]
        IRemoteAccessService remoteAccessService;

        /// <summary>
        /// Kept so the windows registered in Initialize stay referenced by the module.
        /// </summary>
        private RecorderToolWindow recorderToolWindow;
        private BargraphToolWindow bargraphToolWindow;

        #endregion
    }
}
