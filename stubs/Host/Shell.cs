// Stand-in for the host application's shell contracts: documents, tool windows, the document manager, file loading, shared commands, threading, and the pool, automation and post-processing services.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Threading;

namespace NorleZo.ArtemiSuite
{
    public interface IShellArea
    {
        string Id { get; set; }
    }

    public interface IShellAreaLifeCycle
    {
        void OnDisplayed();
    }

    public interface IDocumentLifeCycle
    {
        void OnOpened();
        void OnClosing(ref bool cancel);
        void OnClosed();
    }

    public interface IDocument : IShellArea, IDocumentLifeCycle
    {
        string DocumentName { get; set; }
        void Initialize();
    }

    public interface IRenamable
    {
        void Rename(string name);
    }

    public interface IObservableProvider
    {
        ApplicationFramework.IObservable Observable { get; }
    }

    public interface IToolWindow : IShellArea, IShellAreaLifeCycle
    {
    }

    public interface IPersistenceHandler
    {
        bool HasFile { get; }
        string FilePath { get; set; }
        IObservable<string> FilePathChanged { get; }
    }

    public interface IDocumentManager
    {
        IEnumerable<IDocument> Documents { get; }
        IDocument ActiveDocument { get; set; }
        void Open(IDocument document);
        void OpenInBackground(IDocument document);
        void Close(IDocument document);
        IDocument FindDocument(string identifier);
        string GetDocumentIdentifier(IDocument document);
    }

    public interface IFileLoadManager
    {
        void RegisterLoader(Shared.Module.DocumentFileLoader loader);
    }

    public interface ISharedCommandManager
    {
        void RegisterCommand(string id, ApplicationFramework.Commands.IGuiCommand command);
        ApplicationFramework.Commands.IGuiCommand GetCommand(string id);
        void ExecuteCommand(string id);
    }

    public interface IUIThread
    {
        void Invoke(Action action, CancellationToken cancel, DispatcherPriority priority);
    }

    public interface IThreadingService
    {
        IUIThread UIThread { get; }
    }

    public interface IPoolProjectService
    {
        IDocument New();
        IDocument NewFromTemplate(string path);
        IDocument OpenFile(string path);
        void DeactivateAllMarks(IDocument document);
        void AddSourceFile(IDocument document, string sourceFolder, string fileName, bool select);
        void Calculate(IDocument document);
    }

    public interface IAutomationService
    {
        IDocument New();
        IDocument NewFromTemplate(string path);
        IDocument OpenFile(string path);
        void DefineTargetDirectory(IDocument document, string targetDirectory);
        void ClearSources(IDocument document);
        void AddFileSource(IDocument document, string fileName);
        System.Threading.Tasks.Task Calculate(IDocument document, CancellationToken cancel);
    }

    public interface IPostProcessorService
    {
        System.Threading.Tasks.Task Calculate(string processingSpecification, string targetDirectory, string[] sourceFiles, API.Remote.IVariableDefinition[] variables, CancellationToken cancel, Func<string, ApplicationFramework.Commands.IProgressReporting> createProgress);
    }
}
