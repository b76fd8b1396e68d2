// Stand-in for the host's exported services: the licence query (it always refuses), documents, composition, file loading, threading, progress, undo, session.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using NorleZo.ApplicationFramework;
using NorleZo.ApplicationFramework.Commands;
using NorleZo.ApplicationFramework.Undo;
using NorleZo.ArtemiSuite.Shared.Module;
using NorleZo.Recorder;
using NorleZo.Recorder.UI;
using NorleZo.UPS.Apps.Tools.ProgressPresentation;

namespace NorleZo.ArtemiSuite
{
    /// <summary>The licence service of this machine: no product is licensed here.</summary>
    [Export(typeof(ILicenseQuery))]
    public class LicenseQuery : ILicenseQuery
    {
        public bool IsLicensed(int productCode)
        {
            return false;
        }

        public void Validate(int productCode)
        {
            throw new LicenseException(typeof(LicenseQuery), this, "Product " + productCode + " is not licensed.");
        }
    }

    /// <summary>Keeps the open documents; one of them may be active.</summary>
    [Export(typeof(IDocumentManager))]
    public class DocumentManager : IDocumentManager
    {
        private readonly List<IDocument> documents = new List<IDocument>();

        // Optional, so that a manager composed without a container still opens documents; their imports then stay empty.
        [Import(AllowDefault = true)]
        private IComponentModel componentModel;

        public IEnumerable<IDocument> Documents => this.documents;

        public IDocument ActiveDocument { get; set; }

        public void Open(IDocument document)
        {
            this.OpenInBackground(document);
            this.ActiveDocument = document;
        }

        public void OpenInBackground(IDocument document)
        {
            if (this.documents.Contains(document))
                return;
            this.componentModel?.SatisfyImports(document);
            document.Initialize();
            document.OnOpened();
            this.documents.Add(document);
        }

        public void Close(IDocument document)
        {
            bool cancel = false;
            document.OnClosing(ref cancel);
            if (cancel)
                return;
            document.OnClosed();
            this.documents.Remove(document);
            if (this.ActiveDocument == document)
                this.ActiveDocument = null;
        }

        /// <summary>Finds a document by its file path, or by its name when the identifier starts with '*'.</summary>
        public IDocument FindDocument(string identifier)
        {
            return this.documents.FirstOrDefault(d => this.GetDocumentIdentifier(d) == identifier || "*" + d.DocumentName == identifier);
        }

        public string GetDocumentIdentifier(IDocument document)
        {
            string path = (document as Shared.Module.Persistence.IPersistenceProvider)?.PersistenceHandler?.FilePath ?? (document as ProjectDocument)?.FilePath;
            return string.IsNullOrEmpty(path) ? "*" + document.DocumentName : path;
        }
    }

    /// <summary>Keeps the loaders that modules register.</summary>
    [Export(typeof(IFileLoadManager))]
    public class FileLoadManager : IFileLoadManager
    {
        private readonly List<DocumentFileLoader> loaders = new List<DocumentFileLoader>();

        public IReadOnlyList<DocumentFileLoader> Loaders => this.loaders;

        public void RegisterLoader(DocumentFileLoader loader)
        {
            this.loaders.Add(loader);
        }
    }

    /// <summary>Runs work on the UI thread; here that is the calling thread.</summary>
    [Export(typeof(IThreadingService))]
    public class ThreadingService : IThreadingService, IUIThread
    {
        public IUIThread UIThread => this;

        public void Invoke(Action action, CancellationToken cancel, DispatcherPriority priority)
        {
            cancel.ThrowIfCancellationRequested();
            action();
        }
    }

    /// <summary>The folders of this session.</summary>
    [Export(typeof(ISessionEnvironment))]
    public class SessionEnvironment : ISessionEnvironment
    {
        public string ProgramData => Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
    }

    /// <summary>Satisfies a part's imports through the host's container.</summary>
    [Export(typeof(IComponentModel))]
    public class ComponentModel : IComponentModel
    {
        // The host registers its container under this contract.
        [Import]
        private ICompositionService compositionService;

        public void SatisfyImports(object part)
        {
            this.compositionService.SatisfyImportsOnce(part);
        }
    }

    /// <summary>Creates the progress that a long task of a shell area reports to.</summary>
    [Export(typeof(IProgressCreator))]
    public class ProgressCreator : IProgressCreator
    {
        public IProgressReporting Create(string ownerId, string title)
        {
            return new ProgressReporting(ownerId, title);
        }
    }

    /// <summary>A progress of a shell area's task, known by its owner and title.</summary>
    public class ProgressReporting : IProgressReporting
    {
        public ProgressReporting(string ownerId, string title)
        {
            this.OwnerId = ownerId;
            this.Title = title;
        }

        public string OwnerId { get; }
        public string Title { get; }
    }

    /// <summary>Gives the undo service of the active document, or null when it has none.</summary>
    [Export(typeof(IUndoServiceProvider))]
    public class UndoServiceProvider : IUndoServiceProvider
    {
        [Import]
        private IDocumentManager documentManager;

        public IUndoService UndoService => (this.documentManager.ActiveDocument as IUndoProvider)?.UndoService;
    }
}
