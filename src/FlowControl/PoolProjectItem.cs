/*
 * Adds a flow step that prepares a pool project for the current recordings and can calculate it.
 * On the UI thread, each run finds or opens a project document and shows it. It can then
 * deactivate all marks, adds every path from the shared recordings list as a source file, and
 * starts the calculation on a thread-pool task without waiting. The opened document's identifier
 * is remembered so later runs reuse it until the user closes it or onResetState forgets it. The
 * recordings list is emptied once a calculation has started.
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

    [DisplayNameResource("Title_FlowControl_PoolProjectItem", typeof(RecorderModule_Strings))]
    public class PoolProjectItem : FlowItem
    {
        public PoolProjectItem(IPoolProjectService poolService, IDocumentManager documentManager, IFileLoadManager fileLoadManager, IThreadingService threading, IList<string> recordingsList, Func<string, string> variableResolver)
        {
            this.poolService = poolService;
            this.documentManager = documentManager;
            this.fileLoadManager = fileLoadManager;
            this.threading = threading;
            this.recordingsList = recordingsList;
            this.variableResolver = variableResolver;
        }

        [DisplayNameResource("Title_FlowControl_PoolProjectItem", typeof(RecorderModule_Strings))]
        public InputFileName PoolProject { get; } = new InputFileName(string.Empty, FileTypes.PoolProject.Filter);

        [DisplayNameResource("Label_FlowControl_OpenAsTemplate", typeof(RecorderModule_Strings))]
        public InputBool OpenAsTemplate { get; } = new InputBool(false);

        [DisplayNameResource("Label_FlowControl_Pool", typeof(RecorderModule_Strings))]
        public InputString SourceFolder { get; } = new InputString();

        [DisplayNameResource("Label_FlowControl_Pool_PreferActiveFolder", typeof(RecorderModule_Strings))]
        public InputBool PreferActiveFolder { get; } = new InputBool(false);

        [DisplayNameResource("Label_FlowControl_InsertLastRecording", typeof(RecorderModule_Strings))]
        public InputBool InsertLastRecording { get; } = new InputBool(true);

        [DisplayNameResource("Label_FlowControl_Pool_UnselectMarks", typeof(RecorderModule_Strings))]
        public InputBool UnselectMarks { get; } = new InputBool(false);

        [DisplayNameResource("Label_FlowControl_Calculate", typeof(RecorderModule_Strings))]
        public InputBool Calculate { get; } = new InputBool(true);

        [DisplayNameResource("Label_FlowControl_CloseDvAndReports", typeof(RecorderModule_Strings))]
        public InputBool CloseDataViewersAndReports { get; } = new InputBool(false);

        [DisplayNameResource("Label_FlowControl_OpenInBackground", typeof(RecorderModule_Strings))]
        public InputBool OpenInBackground { get; } = new InputBool(false);

        public override string SerializationId => "PoolProject";

        public override BitmapImage Image => ImageSources.PoolProject_16;

        protected override FlowItem onCloneInstanceAndSpecificState()
        {
            // The clone shares the services and the same recordings list instance, so a
            // calculation from either empties the list for both. openedIdentifier is not copied,
            // so the clone finds or opens its own document.
            return new PoolProjectItem(this.poolService, this.documentManager, this.fileLoadManager, this.threading, this.recordingsList, this.variableResolver);
        }

        protected override void onRun(CancellationToken cancel)
        {
            this.threading.UIThread.Invoke(
                () =>
                    {
                        IDocument document = null;
                        if (this.openedIdentifier != null)
                        {
                            // document is still open from previous run
                            document = this.documentManager.FindDocument(this.openedIdentifier);
                        }

                        if (document == null)
                        {
                            // document either not yet open, or closed in the meantime by user -> (re-)open
                            string identifier = this.PoolProject.Value.Trim();

                            // Trim runs first, so a blank identifier creates a new empty pool
                            // project whenever no remembered document is found.
                            if (string.IsNullOrEmpty(identifier))
                            {
                                document = this.poolService.New();
                            }
                            else if (!Path.IsPathRooted(identifier))
                            {
                                // A relative identifier is only looked up among known documents,
                                // with a "*" prefix. A miss is never loaded from disk and ends in
                                // the exception below.
                                document = this.documentManager.FindDocument("*" + identifier);
                            }
                            else
                            {
                                // For a rooted path, OpenAsTemplate creates a new project from the
                                // file. Otherwise an already open document with that path wins
                                // over opening the file. Since the result is remembered, the
                                // template is reused only after closing or a reset.
                                document = this.OpenAsTemplate.Value
                                               ? this.poolService.NewFromTemplate(identifier)
                                               : this.documentManager.FindDocument(identifier) ?? this.poolService.OpenFile(identifier);
                            }

                            if (document == null)
                            {
                                throw new Exception("Could not load any pool project for identifier: " + identifier);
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

                        // Remembered so later runs find this document first, including one made
                        // from New or a template.
                        this.openedIdentifier = this.documentManager.GetDocumentIdentifier(document);

                        if (this.CloseDataViewersAndReports.Value)
                        {
                            ArtemiSuiteHelper.CloseAllDataViewersAndReports();
                        }

                        if (this.UnselectMarks.Value)
                        {
                            this.poolService.DeactivateAllMarks(document);
                        }

                        if (this.InsertLastRecording.Value)
                        {
                            // Every path in the list is added, including paths left from earlier
                            // runs that did not calculate.
                            foreach (var filename in this.recordingsList)
                            {
                                // The folder is the same for every file: "*" when
                                // PreferActiveFolder is set, otherwise SourceFolder as entered.
                                // The value is not passed through variableResolver.
                                var sourcePath = this.PreferActiveFolder.Value ? "*" : this.SourceFolder.Value;
                                this.poolService.AddSourceFile(document, sourcePath, filename, true);
                            }
                        }

                        if (this.Calculate.Value && !cancel.IsCancellationRequested)
                        {
                            // Task.Run moves the pool calculation off the UI thread so this
                            // callback can return. The task captures this document, is scheduled
                            // with CancellationToken.None and is not awaited, so cancelling the
                            // flow does not stop it, and a failure is only logged. The list is
                            // cleared only on this path.
                            Task.Run(() => this.poolService.Calculate(document), CancellationToken.None).ContinueWith(t => logger.Warn("Asynchronous calculation failed", t.Exception), TaskContinuationOptions.OnlyOnFaulted);
                            this.recordingsList.Clear();
                        }
                    }, cancel, DispatcherPriority.Normal);
        }

        protected override void onResetState()
        {
            // Forgets the remembered document, so the next run resolves PoolProject again and
            // creates or opens a fresh document.
            this.openedIdentifier = null;
        }

        private static readonly ILog logger = LogManager.GetLogger(typeof(PoolProjectItem));

        private readonly IPoolProjectService poolService;

        private readonly IDocumentManager documentManager;

        private readonly IFileLoadManager fileLoadManager;

        private readonly IList<string> recordingsList;

        private readonly IThreadingService threading;

        private readonly Func<string, string> variableResolver;

        private string openedIdentifier;
    }
}
