// Stand-in for the host's exported registries that modules fill: document factories, shared commands, tool windows, workbook persisters, remote services, recent recordings.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using NorleZo.ApplicationFramework.Commands;
using NorleZo.ArtemiSuite.Commands;
using NorleZo.ArtemiSuite.Shared.Module;

namespace NorleZo.ArtemiSuite
{
    /// <summary>Keeps the document factories that modules register, for the host's "new" choices.</summary>
    [Export(typeof(IDocumentCreation))]
    public class DocumentCreation : IDocumentCreation
    {
        private readonly List<IDocumentFactory> factories = new List<IDocumentFactory>();

        public IReadOnlyList<IDocumentFactory> Factories => this.factories;

        public void RegisterFactory(IDocumentFactory factory)
        {
            this.factories.Add(factory);
        }
    }

    /// <summary>Keeps commands by id; a later registration under the same id replaces the earlier one.</summary>
    [Export(typeof(ISharedCommandManager))]
    public class SharedCommandManager : ISharedCommandManager
    {
        private readonly Dictionary<string, IGuiCommand> commands = new Dictionary<string, IGuiCommand>();

        public void RegisterCommand(string id, IGuiCommand command)
        {
            this.commands[id] = command;
        }

        public IGuiCommand GetCommand(string id)
        {
            return this.commands.TryGetValue(id, out IGuiCommand command) ? command : null;
        }

        /// <summary>Runs the command registered under the id; an unknown id runs nothing. No progress is shown here.</summary>
        public void ExecuteCommand(string id)
        {
            this.GetCommand(id)?.Execute(null);
        }
    }

    /// <summary>Keeps tool windows by key with their dock location; showing one displays it.</summary>
    [Export(typeof(IToolWindowManager))]
    public class ToolWindowManager : IToolWindowManager
    {
        private readonly Dictionary<string, (IToolWindow ToolWindow, DockLocation Location)> toolWindows = new Dictionary<string, (IToolWindow, DockLocation)>();

        public IReadOnlyDictionary<string, (IToolWindow ToolWindow, DockLocation Location)> ToolWindows => this.toolWindows;

        public void Register(string key, IToolWindow toolWindow, DockLocation location)
        {
            this.toolWindows[key] = (toolWindow, location);
        }

        public void Show(IToolWindow toolWindow)
        {
            toolWindow.OnDisplayed();
        }
    }

    /// <summary>Keeps the persisters that save documents into a workbook and restore them from there.</summary>
    [Export(typeof(IWorkbookPersistenceRegistry))]
    public class WorkbookPersistenceRegistry : IWorkbookPersistenceRegistry
    {
        private readonly List<object> persisters = new List<object>();

        public IReadOnlyList<object> Persisters => this.persisters;

        public void RegisterDocumentPersister(object persister)
        {
            this.persisters.Add(persister);
        }
    }

    /// <summary>Keeps each remote service under the contract it is offered as.</summary>
    [Export(typeof(IRemoteAccessService))]
    public class RemoteAccessService : IRemoteAccessService
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public IReadOnlyDictionary<Type, object> Services => this.services;

        public void AddService<T>(T service)
        {
            this.services[typeof(T)] = service;
        }
    }

    /// <summary>Keeps the recorded files with the source that recorded them, newest first.</summary>
    [Export(typeof(IRecentRecordings))]
    public class RecentRecordings : IRecentRecordings
    {
        private readonly List<(string FileName, string Source)> entries = new List<(string, string)>();

        public IReadOnlyList<(string FileName, string Source)> Entries => this.entries;

        public void Add(string fileName, string source)
        {
            this.entries.Insert(0, (fileName, source));
        }
    }
}
