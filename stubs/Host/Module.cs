// Stand-in for the host's module contracts: module start, document factories, file loaders, registries, persistence and workbook persisters, shared commands, recent recordings, edit commands.
using System;
using System.Collections.Generic;
using System.Windows.Media;
using NorleZo.ApplicationFramework.Commands;

namespace NorleZo.ArtemiSuite.Shared.Module
{
    public interface IModule : IDisposable
    {
        string FriendlyName { get; }
        void Initialize();
    }

    public abstract class ModuleBase : IModule
    {
        public abstract string FriendlyName { get; }
        public abstract void Initialize();
        public abstract void Dispose();
    }

    public class DocumentMetadata
    {
        public DocumentMetadata(string factoryId, string documentType, string description, ImageSource image16, ImageSource image48)
        {
            this.FactoryId = factoryId;
            this.DocumentType = documentType;
            this.Description = description;
            this.Image16 = image16;
            this.Image48 = image48;
        }

        public string FactoryId { get; }
        public string DocumentType { get; }
        public string Description { get; }
        public ImageSource Image16 { get; }
        public ImageSource Image48 { get; }
    }

    public interface IDocumentFactory
    {
        DocumentMetadata Metadata { get; }
        IDocument CreateNew();
        bool CanOpenFile(string filePath);
        IDocument OpenFile(string filePath);
    }

    /// <summary>A factory whose documents exist at most once; the host keeps that rule.</summary>
    public abstract class SingleDocumentFactory<TDocument> : DocumentFactory<TDocument> where TDocument : IDocument
    {
    }

    /// <summary>A factory of which any number of documents may be open.</summary>
    public abstract class MultiDocumentFactory<TDocument> : DocumentFactory<TDocument> where TDocument : IDocument
    {
    }

    public abstract class DocumentFactory<TDocument> : IDocumentFactory where TDocument : IDocument
    {
        private int created;

        public DocumentMetadata Metadata => this.getMetadata();

        public IDocument CreateNew()
        {
            return this.onCreateNew(this.getMetadata().DocumentType + " " + ++this.created);
        }

        public abstract bool CanOpenFile(string filePath);

        public IDocument OpenFile(string filePath)
        {
            return this.onOpenFile(filePath);
        }

        public IDocument ReplaceFromFile(TDocument document, string filePath)
        {
            return this.onReplaceFromFile(document, filePath);
        }

        protected abstract DocumentMetadata getMetadata();
        protected abstract TDocument onCreateNew(string documentName);
        protected abstract TDocument onOpenFile(string filePath);

        protected virtual TDocument onReplaceFromFile(TDocument document, string filePath)
        {
            return document;
        }
    }

    public interface IDocumentCreation
    {
        void RegisterFactory(IDocumentFactory factory);
    }

    /// <summary>Opens the files that its factory accepts.</summary>
    public class DocumentFileLoader
    {
        public DocumentFileLoader(IDocumentFactory factory, string filter, string starredExtension)
        {
            this.Factory = factory;
            this.Filter = filter;
            this.StarredExtension = starredExtension;
        }

        public IDocumentFactory Factory { get; }
        public string Filter { get; }
        public string StarredExtension { get; }

        public IDocument Load(string filePath)
        {
            return this.Factory.CanOpenFile(filePath) ? this.Factory.OpenFile(filePath) : null;
        }
    }

    public enum DockLocation
    {
        Left,
        Upper,
    }

    public interface IToolWindowManager
    {
        void Register(string key, IToolWindow toolWindow, DockLocation location);
        void Show(IToolWindow toolWindow);
    }

    public interface IWorkbookPersistenceRegistry
    {
        void RegisterDocumentPersister(object persister);
    }

    public interface IRemoteAccessService
    {
        void AddService<T>(T service);
    }
}

namespace NorleZo.ArtemiSuite.Shared.Module.Commands
{
    /// <summary>Creates a document through its factory and opens it.</summary>
    public class NewDocumentCommand : IGuiCommand
    {
        private readonly IDocumentManager documentManager;
        private readonly IDocumentFactory factory;

        public NewDocumentCommand(IDocumentManager documentManager, IDocumentFactory factory, ImageSource image)
        {
            this.documentManager = documentManager;
            this.factory = factory;
            this.Image = image;
        }

        public ImageSource Image { get; }

        public void Execute(IProgressReporting progress)
        {
            this.documentManager.Open(this.factory.CreateNew());
        }
    }

    /// <summary>Shows its tool window.</summary>
    public class ShowToolWindowCommand : IGuiCommand
    {
        private readonly Module.IToolWindowManager toolWindowManager;
        private readonly IToolWindow toolWindow;

        public ShowToolWindowCommand(Module.IToolWindowManager toolWindowManager, IToolWindow toolWindow, ImageSource image)
        {
            this.toolWindowManager = toolWindowManager;
            this.toolWindow = toolWindow;
            this.Image = image;
        }

        public ImageSource Image { get; }

        public void Execute(IProgressReporting progress)
        {
            this.toolWindowManager.Show(this.toolWindow);
        }
    }

    public abstract class SimpleGuiCommand : IGuiCommand
    {
        public abstract void Execute(IProgressReporting progress);
        public abstract string Text { get; }
    }
}

namespace NorleZo.ArtemiSuite.Shared.Module.Persistence
{
    public interface IPersistenceProvider
    {
        IPersistenceHandler PersistenceHandler { get; }
    }

    public interface IDirtyState
    {
        bool IsDirty { get; }
        IObservable<bool> DirtyStateChanged { get; }
        void SetDirty();
        void Reset();
    }

    public interface IWorkbookDocumentContext
    {
        string GetFilePath(string documentFileName);
    }

    /// <summary>Saves a document into a workbook and restores it from there.</summary>
    public abstract class SimpleWorkbookDocumentPersisterBase<TDocument> where TDocument : IDocument
    {
        protected SimpleWorkbookDocumentPersisterBase(IDocumentFactory factory)
        {
            this.Factory = factory;
        }

        public IDocumentFactory Factory { get; }

        public string SaveCopy(TDocument document, IWorkbookDocumentContext documentContext)
        {
            return this.saveCopyOfDocumentToFile(document, documentContext);
        }

        public IDocument Restore(string sourcePath, string documentName, Xml.IStorageContextParent parentContext)
        {
            return this.restoreDocumentFromFile(sourcePath, documentName, parentContext);
        }

        public IDocument CreateNewFrom(string sourcePath, string documentName, bool shouldBeDirty, Xml.IStorageContextParent parentContext)
        {
            return this.createNewDocumentFromFile(sourcePath, documentName, shouldBeDirty, parentContext);
        }

        protected abstract string saveCopyOfDocumentToFile(TDocument document, IWorkbookDocumentContext documentContext);
        protected abstract IDocument restoreDocumentFromFile(string sourcePath, string documentName, Xml.IStorageContextParent parentContext);
        protected abstract IDocument createNewDocumentFromFile(string sourcePath, string documentName, bool shouldBeDirty, Xml.IStorageContextParent parentContext);
    }
}

namespace NorleZo.Xml
{
    public interface IStorageContextParent
    {
    }
}

namespace NorleZo.ArtemiSuite.Commands
{
    public static class SharedCommands
    {
        public const string Recorder_Configuration = "Recorder_Configuration";
        public const string Recorder_OnlineMonitor = "Recorder_OnlineMonitor";
        public const string Recorder_BargraphToolWindow = "Recorder_BargraphToolWindow";
        public const string Recorder_RecorderToolWindow = "Recorder_RecorderToolWindow";
    }

    public interface IRecentRecordings
    {
        void Add(string fileName, string source);
    }
}

namespace NorleZo.ArtemiSuite.Shared.UI
{
    public interface IEditCommandAcceptor
    {
    }

    public interface IEditCommandAcceptorProvider
    {
        IEditCommandAcceptor EditCommandAcceptor { get; }
    }
}
