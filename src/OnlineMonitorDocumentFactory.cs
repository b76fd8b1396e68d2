/*
 * Creates and opens online monitor documents for the shell. A new document gets the requested
 * name, and an opened one gets the file name without its extension. Opening only hands the path to
 * the document, because RestoreArchive waits until Initialize has built the view model.
 */
using NorleZo.ArtemiSuite.Recorder.Properties;
using NorleZo.ArtemiSuite.Shared.Module;
using NorleZo.ArtemiSuite.Shared.Module.Persistence;
using NorleZo.StaticResources;
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Reactive.Linq;
using System.Reactive.Subjects;


namespace NorleZo.ArtemiSuite.Recorder
{
    [Export(typeof(OnlineMonitorDocumentFactory))]
    public class OnlineMonitorDocumentFactory : MultiDocumentFactory<OnlineMonitorDocument>
    {
        protected override DocumentMetadata getMetadata()
        {
            return new DocumentMetadata(RecorderModule_Strings.RecorderOnlineMonitor_FactoryId,
                RecorderModule_Strings.RecorderOnlineMonitorType,
                RecorderModule_Strings.RecorderOnlineMonitorDescription,
                StaticResources.UI.ImageSources.HeadRecorderMonitoring_16,
                StaticResources.UI.ImageSources.HeadRecorderMonitoring_48);
        }

        protected override OnlineMonitorDocument onCreateNew(string documentName)
        {
            return new OnlineMonitorDocument() { DocumentName = documentName };
        }


        public override bool CanOpenFile(string filePath)
        {
            // A path is accepted by its extension alone, in any letter case.
            return filePath.EndsWith(FileTypes.AsRecorderOnlineMonitorSettings.Extension, StringComparison.InvariantCultureIgnoreCase);
        }

        protected override OnlineMonitorDocument onOpenFile(string filePath)
        {
            var doc = new OnlineMonitorDocument() { DocumentName = Path.GetFileNameWithoutExtension(filePath) };
            // The new document has no view model yet, so this call only stores the restore for
            // Initialize to run. Errors reading the file therefore appear then, not here.
            doc.RestoreArchive(filePath);
            return doc;
        }
    }
}
