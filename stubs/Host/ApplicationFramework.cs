// Stand-in for the host application framework: observables, persistence, composition and recent-file contracts, commands, progress, the reporting and data-viewer services, undo.
using System;
using System.Collections.Generic;

namespace NorleZo.ApplicationFramework
{
    /// <summary>An object whose changes a host view can follow.</summary>
    public interface IObservable
    {
    }

    public interface IPersistenceProvider : ArtemiSuite.Shared.Module.Persistence.IPersistenceProvider
    {
    }

    public interface IComponentModel
    {
        void SatisfyImports(object part);
    }

    public class RecentFileEntry
    {
        public RecentFileEntry(string fullPath)
        {
            this.FullPath = fullPath;
        }

        public string FullPath { get; }
    }

    public interface IRecentFileHistory
    {
        IEnumerable<RecentFileEntry> Entries { get; }
        IObservable<System.Reactive.Unit> EntriesChanged { get; }
    }
}

namespace NorleZo.ApplicationFramework.Commands
{
    public interface IProgressReporting
    {
    }

    public interface IGuiCommand
    {
        void Execute(IProgressReporting progress);
    }

    public interface IReportingService
    {
        IEnumerable<ArtemiSuite.IDocument> GetOpenReports();
    }

    public interface IDataViewerService
    {
        IEnumerable<ArtemiSuite.IDocument> GetOpenDataViewers();
    }
}

namespace NorleZo.ApplicationFramework.Undo
{
    public interface IUndoService
    {
        IObservable<bool> DirtyStateChanged { get; }
    }

    public interface IUndoProvider
    {
        IUndoService UndoService { get; }
    }

    public interface IUndoServiceProvider
    {
        IUndoService UndoService { get; }
    }
}
