/*
 * Builds, recognises and loads recorder configuration documents for the document framework, which
 * finds this factory through MEF export. A new document gets the caller's name, and an opened file
 * gets a document named after the file without its extension. Opening hands off to the replace
 * step, so opening a file and replacing a document's contents both read the file through
 * RestoreArchive.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using NorleZo.ArtemiSuite.Recorder.Properties;
using NorleZo.ArtemiSuite.Shared.Module;

namespace NorleZo.ArtemiSuite.Recorder
{
    [Export(typeof(ConfigurationDocumentFactory))]
    internal class ConfigurationDocumentFactory : SingleDocumentFactory<ConfigurationDocument>
    {
        protected override DocumentMetadata getMetadata()
        {
            return new DocumentMetadata(RecorderModule_Strings.RecorderConfiguration_FactoryId,
                RecorderModule_Strings.RecorderConfigurationType,
                RecorderModule_Strings.RecorderConfigurationDescription,
                StaticResources.UI.ImageSources.HeadRecorderConfig_16,
                StaticResources.UI.ImageSources.HeadRecorderConfig_48);
        }

        protected override ConfigurationDocument onCreateNew(string documentName)
        {
            return new ConfigurationDocument() { DocumentName = documentName };
        }


        public override bool CanOpenFile(string filePath)
        {
            // Matching is by extension alone and ignores letter case. The file's contents are not
            // checked.
            return filePath.EndsWith(StaticResources.FileTypes.AsRecorderConfiguration.Extension, StringComparison.InvariantCultureIgnoreCase);
        }


        protected override ConfigurationDocument onOpenFile(string filePath)
        {
            var result = new ConfigurationDocument() { DocumentName = Path.GetFileNameWithoutExtension(filePath) };
            // The replace step changes the document in place and returns the same instance, so the
            // freshly named document is the one that gets loaded.
            return onReplaceFromFile(result, filePath);
        }

        protected override ConfigurationDocument onReplaceFromFile(ConfigurationDocument document, string filePath)
        {

            document.RestoreArchive(filePath, false, false);
            return document;
        }


    }
}
