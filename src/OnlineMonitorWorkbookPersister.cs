/*
 * Connects online monitor documents to workbook persistence. The generic persister gets the
 * factory and the default file name "Online Monitor" plus the settings extension. Writes and
 * restores go straight to the document's SaveArchive and RestoreArchive.
 */
using NorleZo.ArtemiSuite.Shared.Module;
using NorleZo.ArtemiSuite.Shared.Module.Persistence;
using NorleZo.StaticResources;
using NorleZo.Xml;

namespace NorleZo.ArtemiSuite.Recorder
{
    internal class OnlineMonitorWorkbookPersister : WorkbookPersister<OnlineMonitorDocument, OnlineMonitorDocumentFactory>
    {
        public OnlineMonitorWorkbookPersister(OnlineMonitorDocumentFactory factory)  
            : base(factory, "Online Monitor" + FileTypes.AsRecorderOnlineMonitorSettings.Extension)
        {

        }

        protected override void doWriteArchive(OnlineMonitorDocument document, string path)
        {
            document.SaveArchive(path);
        }

        protected override void doRestoreArchive(OnlineMonitorDocument document, string path, bool dropFileRelation, bool shouldBeDirty)
        {
            document.RestoreArchive(path, dropFileRelation, shouldBeDirty);
        }
    }
}
