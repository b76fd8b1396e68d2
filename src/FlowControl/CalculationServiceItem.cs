/*
 * Adds a flow step that sends the shared recordings list to a post-processing service, together
 * with a processing specification file and a target directory. The run checks that both paths
 * exist, starts the calculation without waiting for it, and empties the list. Unlike the project
 * steps, it opens no document and does not go through the UI thread.
 */
namespace NorleZo.ArtemiSuite.Recorder.FlowControl
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Media.Imaging;

    using NorleZo.API.Remote;
    using NorleZo.ArtemiSuite.Recorder.Properties;
    using NorleZo.Globalization;
    using NorleZo.Recorder.FlowControl.Core;
    using NorleZo.StaticResources;
    using NorleZo.StaticResources.UI;

    using log4net;

    [DisplayNameResource("Title_FlowControl_CalculationServiceItem", typeof(RecorderModule_Strings))]
    public class CalculationServiceItem : FlowItem
    {
        /// <summary>
        /// createProgress is handed unchanged to the service's Calculate call. The other
        /// dependencies are kept so a clone receives the same ones.
        /// </summary>
        public CalculationServiceItem(IPostProcessorService service, IDocumentManager documentManager, IThreadingService threading, IList<string> recordingsList, Func<string, string> variableResolver, Func<string, ApplicationFramework.Commands.IProgressReporting> createProgress)
        {
            this.processorService = service;
            this.documentManager = documentManager;
            this.threading = threading;
            this.recordingsList = recordingsList;
            this.variableResolver = variableResolver;
            this.createProgress = createProgress;
        }

        [DisplayNameResource("Label_FlowControl_ProcSpec", typeof(RecorderModule_Strings))]
        public InputFileName ProcessingSpec { get; } = new InputFileName(string.Empty, FileTypes.ProcessingSpecification.Filter);

        [DisplayNameResource("Label_FlowControl_TargetDir", typeof(RecorderModule_Strings))]
        public InputDirectoryName TargetDir { get; } = new InputDirectoryName();

        public override string SerializationId => "CalculationService";

        public override BitmapImage Image => ImageSources.CalculationProject_16;

        protected override FlowItem onCloneInstanceAndSpecificState()
        {
            return new CalculationServiceItem(this.processorService, this.documentManager, this.threading, this.recordingsList, this.variableResolver, this.createProgress);
        }

        protected override void onRun(CancellationToken cancel)
        {
            // Both inputs are used exactly as entered, with no trimming and no variableResolver. A
            // relative path is therefore checked against the process's current directory.
            var processingSpecFile = this.ProcessingSpec.Value;
            var targetDir = this.TargetDir.Value;
            if (!File.Exists(processingSpecFile))
            {
                throw new Exception("Source project does not exist: " + processingSpecFile);
            }

            if (!Directory.Exists(targetDir))
            {
                throw new Exception("Target directory does not exist: " + targetDir);
            }

            // If cancellation was requested before this point, the recordings stay in the list for
            // a later step.
            if (!cancel.IsCancellationRequested)
            {
                // ToArray takes a snapshot before Clear, so emptying the list does not change what
                // the service receives, and an empty list yields an empty array. The calculation
                // gets CancellationToken.None and no variable definitions. A failure is only
                // logged.
                this.processorService.Calculate(processingSpecFile, targetDir, this.recordingsList.ToArray(), new IVariableDefinition[0], CancellationToken.None, this.createProgress).ContinueWith(t => logger.Warn("Asynchronous calculation failed", t.Exception), TaskContinuationOptions.OnlyOnFaulted);
                this.recordingsList.Clear();
            }
        }

        private static readonly ILog logger = LogManager.GetLogger(typeof(CalculationServiceItem));

        private readonly IPostProcessorService processorService;

        private readonly IDocumentManager documentManager;

        private readonly IThreadingService threading;

        private readonly IList<string> recordingsList;

        private readonly Func<string, string> variableResolver;

        private readonly Func<string, ApplicationFramework.Commands.IProgressReporting> createProgress;
    }
}
