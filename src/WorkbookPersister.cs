/*
 * Supplies the shared workbook save and restore steps for recorder documents, and subclasses
 * supply only the archive write and read. Saving writes to the path that the workbook context
 * gives for the fixed file name. Both restore routes create a fresh document through the factory,
 * load the archive into it and then set the requested name. Restoring keeps the link to the source
 * file, while creating a new document from a file drops that link and passes shouldBeDirty on.
 */
using NorleZo.ApplicationFramework.Undo;
using NorleZo.ArtemiSuite.Shared.Module;
using NorleZo.ArtemiSuite.Shared.Module.Persistence;
using NorleZo.Xml;
using System;

namespace NorleZo.ArtemiSuite.Recorder
{
    internal abstract class WorkbookPersister<TDocument, TDocumentFactory> : SimpleWorkbookDocumentPersisterBase<TDocument>
        where TDocument : IDocument, IPersistenceProvider
        where TDocumentFactory : IDocumentFactory
    {
        private readonly Func<TDocument> createNewDocument;
        private readonly string documentFileName;

        protected abstract void doWriteArchive(TDocument document, string path);
        protected abstract void doRestoreArchive(TDocument document, string path, bool dropFileRelation, bool shouldBeDirty);

        protected WorkbookPersister(TDocumentFactory factory, string documentFileName)
            : base(factory)
        {
            // The factory's result is cast, so a CreateNew that returns another type fails with
            // InvalidCastException when a restore runs.
            createNewDocument = () => (TDocument)factory.CreateNew();
            this.documentFileName = documentFileName;
        }

        protected override string saveCopyOfDocumentToFile(TDocument document, IWorkbookDocumentContext documentContext)
        {
            var path = documentContext.GetFilePath(documentFileName);
            doWriteArchive(document, path);
            return path;
        }


        protected override IDocument restoreDocumentFromFile(string sourcePath, string documentName, IStorageContextParent parentContext)
        {
            return restore(sourcePath, documentName, false);
        }

        protected override IDocument createNewDocumentFromFile(string sourcePath, string documentName, bool shouldBeDirty, IStorageContextParent parentContext)
        {
            return restore(sourcePath, documentName, true, shouldBeDirty);
        }

        private TDocument restore(string sourcePath, string documentName, bool dropFileRelation, bool shouldBeDirty = false)
        {
            var document = createNewDocument();

            doRestoreArchive(document, sourcePath, dropFileRelation, shouldBeDirty);
            // The name is set after the archive is applied, so it overrides any name set during
            // the restore.
            document.DocumentName = documentName;
            return document;
        }

    }
}
