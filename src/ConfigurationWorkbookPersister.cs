/*
 * Plugs recorder configuration documents into workbook persistence. The generic persister gets the
 * factory and a default file name, and archive writes and restores go straight to the document's
 * own SaveArchive and RestoreArchive with the flags unchanged.
 */
using NorleZo.ApplicationFramework.Undo;
using NorleZo.ArtemiSuite.Shared.Module;
using NorleZo.ArtemiSuite.Shared.Module.Persistence;
using NorleZo.StaticResources;
using NorleZo.Xml;

namespace NorleZo.ArtemiSuite.Recorder
{
    internal class ConfigurationWorkbookPersister : WorkbookPersister<ConfigurationDocument, ConfigurationDocumentFactory>
    {
        public ConfigurationWorkbookPersister(ConfigurationDocumentFactory factory)
            : base(factory, "Recorder Configuration" + FileTypes.AsRecorderConfiguration.Extension)
        {

        }

        protected override void doWriteArchive(ConfigurationDocument document, string path)
        {
            document.SaveArchive(path);
        }

        protected override void doRestoreArchive(ConfigurationDocument document, string path, bool dropFileRelation, bool shouldBeDirty)
        {
            document.RestoreArchive(path, dropFileRelation, shouldBeDirty);
        }
    }
}
