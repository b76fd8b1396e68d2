using System.Collections.Concurrent;
using NorleZo.ApplicationFramework.Commands;
using System.ComponentModel.Composition;

namespace NorleZo.ArtemiSuite.Recorder.FlowControl
{
    /// <summary>
    /// Static holder filled by ArtemiSuiteItemProvider.OnImportsSatisfied; the last provider
    /// composed wins, and all members stay null until then.
    /// </summary>
    public static class ArtemiSuiteHelper
    {
        /// <summary>
        /// Gets or sets the data viewer service.
        /// </summary>
        /// <value>
        /// The data viewer service.
        /// </value>
        public static IDataViewerService DataViewerService { get; set; }

        /// <summary>
        /// Gets or sets the document manager.
        /// </summary>
        /// <value>
        /// The document manager.
        /// </value>
        public static IDocumentManager DocumentManager { get; set; }

        /// <summary>
        /// Gets or sets the reporting service.
        /// </summary>
        /// <value>
        /// The reporting service.
        /// </value>
        public static IReportingService ReportingService { get; set; }

        /// <summary>
        /// Closes all data viewers and reports.
        /// </summary>
        public static void CloseAllDataViewersAndReports()
        {
            // Without a document manager nothing can be closed, so the call is a no-op rather than
            // a failure.
            if (null == DocumentManager)
                return;
            // Reporting and data viewer imports are optional, so each is checked on its own; a
            // missing one skips only its part.
            if (null != ReportingService)
            {
                // Reports are closed before data viewers.
                foreach (var doc in ReportingService.GetOpenReports())
                    DocumentManager.Close(doc);
            }
            if (null != DataViewerService)
            {
                foreach (var doc in DataViewerService.GetOpenDataViewers())
                    DocumentManager.Close(doc);
            }
        }
    }
}
