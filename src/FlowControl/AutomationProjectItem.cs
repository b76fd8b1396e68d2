/*
 * Adds a flow step that prepares an automation project for the current recordings and can start
 * its calculation. Each run finds or opens a project document and shows it. It then sets the
 * project's target directory, can clear its sources, adds the paths from the shared recordings
 * list, and starts a calculation without waiting for it. The opened document's identifier is kept
 * between runs so later runs reuse the same document until onResetState forgets it. The recordings
 * list is emptied only once a calculation has been started.
 */
namespace NorleZo.ArtemiSuite.Recorder.FlowControl
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;

    using NorleZo.ArtemiSuite.Recorder.Properties;
    using NorleZo.Globalization;
    using NorleZo.Recorder.FlowControl.Core;
    using NorleZo.StaticResources;
    using NorleZo.StaticResources.UI;

    using log4net;

    [DisplayNameResource("Title_FlowControl_AutomationProject", typeof(RecorderModule_Strings))]
    public class AutomationProjectItem : FlowItem
    {
        public AutomationProjectItem(IAutomationService service, IDocumentManager documentManager, IThreadingService threading, IList<string> recordingsList, Func<string, string> variableResolver)
        {
            this.automationService = service;
            this.documentManager = documentManager;
            this.threading = threading;
            this.recordingsList = recordingsList;
            this.variableResolver = variableResolver;
        }

        [DisplayNameResource("Title_FlowControl_AutomationProject", typeof(RecorderModule_Strings))]
        public InputFileName AutomationProject { get; } = new InputFileName(string.Empty, FileTypes.AutomationProject.Filter);

        [DisplayNameResource("Label_FlowControl_OpenAsTemplate", typeof(RecorderModule_Strings))]
        public InputBool OpenAsTemplate { get; } = new InputBool(false);

        [DisplayNameResource("Label_FlowControl_TargetDir", typeof(RecorderModule_Strings))]
        public InputDirectoryName TargetDir { get; } = new InputDirectoryName();

        [DisplayNameResource("Label_FlowControl_ClearSources", typeof(RecorderModule_Strings))]
        public InputBool ClearSources { get; } = new InputBool(false);

        [DisplayNameResource("Label_FlowControl_InsertLastRecording", typeof(RecorderModule_Strings))]
        public InputBool InsertLastRecording { get; } = new InputBool(true);

        [DisplayNameResource("Label_FlowControl_Calculate", typeof(RecorderModule_Strings))]
        public InputBool Calculate { get; } = new InputBool(true);

        [DisplayNameResource("Label_FlowControl_CloseDvAndReports", typeof(RecorderModule_Strings))]
        public InputBool CloseDataViewersAndReports { get; } = new InputBool(false);

        [DisplayNameResource("Label_FlowControl_OpenInBackground", typeof(RecorderModule_Strings))]
        public InputBool OpenInBackground { get; } = new InputBool(false);

        public override string SerializationId => "AutomationProject";

        public override BitmapImage Image => ImageSources.AutomationProject_16;

        /// <summary>
        /// The clone gets the same services and the same recordings list instance, not a copy, so a
        /// calculation started by either one empties the list for both. openedIdentifier is not
        /// copied, so the clone finds or opens its own document.
        /// </summary>
        protected override FlowItem onCloneInstanceAndSpecificState()
        {
            return new AutomationProjectItem(automationService, this.documentManager, this.threading, this.recordingsList, this.variableResolver);
        }

        protected override void onRun(CancellationToken cancel)
        {
            // The whole body is passed to threading.UIThread.Invoke with the run's token and
            // Normal priority. Cancellation is checked again before calculating.
            this.threading.UIThread.Invoke(
                () =>
                    {
                        IDocument document = null;
                        if (this.openedIdentifier != null)
                        {
                            // document is already open from previous run
                            document = this.documentManager.FindDocument(this.openedIdentifier);
                        }

                        if (document == null)
                        {
                            // document either not yet open, or closed in the meantime by user -> (re-)open
                            string identifier = this.AutomationProject.Value.Trim();
                            // Trim runs first, so a whitespace-only identifier also creates a new
                            // empty project whenever no remembered document is found.
                            if (string.IsNullOrEmpty(identifier))
                            {
                                document = this.automationService.New();
                            }
                            else if (!Path.IsPathRooted(identifier))
                            {
                                // A relative identifier is only looked up among known documents,
                                // with a "*" prefix. Nothing is loaded from disk, so a miss ends
                                // in the exception below.
                                document = this.documentManager.FindDocument("*" + identifier);
                            }
                            else
                            {
                                // For a rooted path, OpenAsTemplate creates a new project from
                                // that file. Otherwise an already open document with that path is
                                // reused before the file is opened. Because the result is
                                // remembered, a template is instantiated again only after the
                                // document is closed or the state is reset.
                                document = this.OpenAsTemplate.Value
                                               ? this.automationService.NewFromTemplate(identifier)
                                               : this.documentManager.FindDocument(identifier) ?? this.automationService.OpenFile(identifier);
                            }

                            if (document == null)
                            {
                                throw new Exception("Could not load any automation project for identifier: " + identifier);
                            }
                        }

                        if (this.OpenInBackground.Value)
                        {
                            this.documentManager.OpenInBackground(document);
                        }
                        else
                        {
                            this.documentManager.Open(document);
                        }

                        // Remembered so the next run finds this same document first, including
                        // documents made by New or NewFromTemplate.
                        this.openedIdentifier = this.documentManager.GetDocumentIdentifier(document);

                        if (this.CloseDataViewersAndReports.Value)
                        {
                            ArtemiSuiteHelper.CloseAllDataViewersAndReports();
                        }

                        string targetPath = null;
                        // Rootedness is tested on the raw value before variableResolver runs, so a
                        // value that only becomes rooted after resolution takes the relative
                        // branch.
                        if (Path.IsPathRooted(this.TargetDir.Value))
                        {
                            targetPath = this.variableResolver.Invoke(this.TargetDir.Value);
                        }
                        else
                        {
                            // A relative target goes beside the first recording: with
                            // recordingsList[0] = C:\rec\a.wav and a resolver returning "out",
                            // targetPath is C:\rec\out. With no recordings, or a null directory
                            // such as for a root path, null is passed on.
                            if (this.recordingsList.Count > 0)
                            {
                                var path = Path.GetDirectoryName(this.recordingsList[0]);
                                if (path != null)
                                {
                                    targetPath = Path.Combine(path, this.variableResolver.Invoke(this.TargetDir.Value));
                                }
                            }
                        }

                        this.automationService.DefineTargetDirectory(document, targetPath);

                        if (this.ClearSources.Value)
                        {
                            this.automationService.ClearSources(document);
                        }

                        if (this.InsertLastRecording.Value)
                        {
                            foreach (var filename in this.recordingsList)
                            {
                                this.automationService.AddFileSource(document, filename);
                            }
                        }

                        // The calculation gets CancellationToken.None and is not awaited, so this
                        // run returns at once, cancelling the flow later does not stop it, and a
                        // failure is only logged. With Calculate off or a cancelled run the list
                        // is kept, and its paths are added again next time.
                        if (this.Calculate.Value && !cancel.IsCancellationRequested)
                        {
                            this.automationService.Calculate(document, CancellationToken.None).ContinueWith(t => logger.Warn("Asynchronous calculation failed", t.Exception), TaskContinuationOptions.OnlyOnFaulted);
                            this.recordingsList.Clear();
                        }
                    }, cancel, DispatcherPriority.Normal);
        }

        protected override void onResetState()
        {
            // Forgets the remembered document, so the next run resolves AutomationProject again
            // and creates or opens a fresh document.
            this.openedIdentifier = null;
        }

        private static readonly ILog logger = LogManager.GetLogger(typeof(AutomationProjectItem));

        private readonly IAutomationService automationService;

        private readonly IDocumentManager documentManager;

        private readonly IThreadingService threading;

        private readonly IList<string> recordingsList;

        private readonly Func<string, string> variableResolver;

        private string openedIdentifier;
    }
}
