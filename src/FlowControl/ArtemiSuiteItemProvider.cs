using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using NorleZo.ApplicationFramework.Commands;
using NorleZo.Recorder.FlowControl.Core;
using NorleZo.Recorder;

using NorleZo.ArtemiSuite.Recorder.Properties;
using System.Reactive;
using System.Reactive.Linq;

namespace NorleZo.ArtemiSuite.Recorder.FlowControl
{
    /// <seealso cref="NorleZo.Recorder.FlowControl.Core.IFlowItemProvider" />
    /// <seealso cref="System.ComponentModel.Composition.IPartImportsSatisfiedNotification" />
    public class ArtemiSuiteItemProvider
        : IFlowItemProvider, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// The recorder
        /// </summary>
        private readonly NorleZo.Recorder.Recorder recorder;

        /// <summary>
        /// The create progress
        /// </summary>
        private readonly Func<string, IProgressReporting> createProgress;

        /// <summary>
        /// The pool project service
        /// </summary>
        [Import(AllowDefault = true)]
        private IPoolProjectService poolProjectService;

        /// <summary>
        /// The automation service
        /// </summary>
        [Import(AllowDefault = true)]
        private IAutomationService automationService;

        /// <summary>
        /// The post processor service
        /// </summary>
        [Import(AllowDefault = true)]
        private IPostProcessorService postProcessorService;

        /// <summary>
        /// The reporting service
        /// </summary>
        [Import(AllowDefault = true)]
        private IReportingService reportingService;

        /// <summary>
        /// The data viewer service
        /// </summary>
        [Import(AllowDefault = true)]
        private IDataViewerService dataViewerService;

        /// <summary>
        /// The license query
        /// </summary>
        [Import]
        private ILicenseQuery licenseQuery;

        /// <summary>
        /// The threading service
        /// </summary>
        [Import]
        private IThreadingService threadingService;

        /// <summary>
        /// The document manager
        /// </summary>
        [Import]
        private IDocumentManager documentManager;

        /// <summary>
        /// The file load manager
        /// </summary>
        [Import]
        private IFileLoadManager fileLoadManager;

        /// <summary>
        /// The factories
        /// </summary>
        private readonly List<Func<FlowItem>> factories;

        /// <summary>
        /// The recordings collector
        /// </summary>
        private readonly List<string> recordingsCollector;

        /// <summary>
        /// Initializes a new instance of the <see cref="ArtemiSuiteItemProvider"/> class.
        /// </summary>
        /// <param name="recorder">The recorder.</param>
        /// <param name="createProgress">The create progress.</param>
        public ArtemiSuiteItemProvider(NorleZo.Recorder.Recorder recorder, Func<string, IProgressReporting> createProgress)
        {
            // The recorder must be non-null: its RecordingEnded stream is subscribed below and its
            // filename generation is used after composition.
            this.recorder = recorder;
            this.createProgress = createProgress;
            SerializationId = "ArtemiSuite";
            Label = RecorderModule_Strings.Label_FlowControl_ArtemiSuiteItems;
            this.recordingsCollector = new List<string>();
            // The subscription is never disposed and lives as long as the recorder stream does.
            recorder.RecordingEnded.Subscribe(fn =>
            {
                // Only the last finished recording is kept: Clear then Add leaves exactly one file
                // name. The flow items share this list by reference, so they always see the newest
                // recording.
                this.recordingsCollector.Clear();
                this.recordingsCollector.Add(fn);
            });
            // Stays empty until MEF calls OnImportsSatisfied, so ItemFactories returns nothing
            // before composition.
            this.factories = new List<Func<FlowItem>>();
        }

        /// <summary>
        /// Gets the serialization identifier.
        /// </summary>
        public string SerializationId
        {
            get;
        }

        /// <summary>
        /// Gets the label.
        /// </summary>
        public string Label
        {
            get;
        }

        /// <summary>
        /// Items the factories.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Func<FlowItem>> ItemFactories()
        {
            // Returns the live list, not a copy.
            return this.factories;
        }

        /// <summary>
        /// Runs after the MEF composition engine has executed.
        /// </summary>
        /// <remarks>
        /// We use this to trigger the initialization process for the whole library part.
        /// </remarks>
        public void OnImportsSatisfied()
        {
            // Variables are resolved on demand through the recorder, so each item sees the current
            // filename settings when it runs.
            Func<string, string> resolveVariables = s => this.recorder.FilenameGeneration.ResolveVariables(s);
            // An item is offered only if its optional service was found and the license is
            // present; otherwise no factory is added and the item is absent from the flow control
            // list. Pool and automation both require the basic analysis license.
            if (null != poolProjectService && licenseQuery.IsLicensed(ProductCode.ASM_01_BasicAnalysis))
                factories.Add(() => new PoolProjectItem(poolProjectService, documentManager, fileLoadManager, threadingService, this.recordingsCollector, resolveVariables));
            if (null != automationService && licenseQuery.IsLicensed(ProductCode.ASM_01_BasicAnalysis))
                factories.Add(() => new AutomationProjectItem(automationService, documentManager, threadingService, this.recordingsCollector, resolveVariables));
            // The calculation service requires the automation API license instead, and is the only
            // item that receives the progress factory.
            if (null != postProcessorService && licenseQuery.IsLicensed(ProductCode.ASM_05_AutomationAPI))
                factories.Add(() => new CalculationServiceItem(postProcessorService, documentManager, threadingService, this.recordingsCollector, resolveVariables, this.createProgress));
            // Optional imports may be null here; the helper checks each one before use, so passing
            // null disables that part of closing.
            ArtemiSuiteHelper.ReportingService = this.reportingService;
            ArtemiSuiteHelper.DataViewerService = this.dataViewerService;
            ArtemiSuiteHelper.DocumentManager = this.documentManager;
        }
    }
}
