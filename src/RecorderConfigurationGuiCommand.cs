/*
 * Shows the recorder configuration: an open ConfigurationDocument is made active, otherwise a new
 * one is opened.
 */
using System.Linq;
using NorleZo.ApplicationFramework.Commands;
using NorleZo.ArtemiSuite.Recorder.Properties;
using NorleZo.ArtemiSuite.Shared.Module.Commands;

namespace NorleZo.ArtemiSuite.Recorder
{
    public class RecorderConfigurationGuiCommand : SimpleGuiCommand
    {
        private IDocumentManager documentManager;

        public RecorderConfigurationGuiCommand(IDocumentManager documentManager)
        {
            this.documentManager = documentManager;
        }



        public override void Execute(IProgressReporting progress)
        {
            // SingleOrDefault throws if more than one configuration document is open, so the
            // command expects at most one.
            var openDocument = this.documentManager.Documents.SingleOrDefault(doc => doc is ConfigurationDocument);
            if (openDocument != null)
            {
                this.documentManager.ActiveDocument = openDocument;
                return;
            }
            // The document is constructed directly and handed to the manager to open.
            this.documentManager.Open(new ConfigurationDocument());
        }

        public override string Text
        {
            get { return text; }
        }

        private string text = RecorderModule_Strings.Title_RecorderConfiguration;
    }
}
