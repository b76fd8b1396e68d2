// Stand-in for the host's analysis services that flow items drive (pool and automation projects, post-processing, reports, data viewers) and its documentation templates.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NorleZo.ApplicationFramework.Commands;
using NorleZo.Documentation.Items;
using NorleZo.Recorder.UI;

namespace NorleZo.ArtemiSuite
{
    /// <summary>A document of one of the host's own kinds, e.g. "Report" or "Data Viewer".</summary>
    public class HostDocument : IDocument
    {
        public HostDocument(string kind, string name)
        {
            this.Kind = kind;
            this.DocumentName = name;
        }

        public string Kind { get; }

        public string Id { get; set; }

        public string DocumentName { get; set; }

        public void Initialize()
        {
        }

        public void OnOpened()
        {
        }

        public void OnClosing(ref bool cancel)
        {
        }

        public void OnClosed()
        {
        }
    }

    /// <summary>A pool or automation project: the file it was opened from, its sources and how often it was calculated.</summary>
    public class ProjectDocument : HostDocument
    {
        public ProjectDocument(string kind, string name, string filePath) : base(kind, name)
        {
            this.FilePath = filePath;
        }

        public string FilePath { get; }

        public List<string> Sources { get; } = new List<string>();

        /// <summary>The folder of a pool project that is active; "" is its top folder.</summary>
        public string ActiveFolder { get; set; } = string.Empty;

        /// <summary>A pool project's source files, each in its folder and selected or not.</summary>
        public List<(string Folder, string FileName, bool Selected)> PoolSources { get; } = new List<(string Folder, string FileName, bool Selected)>();

        public string TargetDirectory { get; set; }

        public bool MarksActive { get; set; } = true;

        public int Calculations { get; set; }
    }

    /// <summary>Makes projects of one kind: a new one is unnamed and unsaved; one from a file is named after it.</summary>
    public abstract class ProjectService
    {
        private readonly string kind;

        protected ProjectService(string kind)
        {
            this.kind = kind;
        }

        public IDocument New()
        {
            return new ProjectDocument(this.kind, this.kind, null);
        }

        public IDocument NewFromTemplate(string path)
        {
            return new ProjectDocument(this.kind, Path.GetFileNameWithoutExtension(path), null);
        }

        public IDocument OpenFile(string path)
        {
            return new ProjectDocument(this.kind, Path.GetFileNameWithoutExtension(path), path);
        }
    }

    [Export(typeof(IPoolProjectService))]
    public class PoolProjectService : ProjectService, IPoolProjectService
    {
        public PoolProjectService() : base("Pool Project")
        {
        }

        public void DeactivateAllMarks(IDocument document)
        {
            ((ProjectDocument)document).MarksActive = false;
        }

        /// <summary>A source folder of "*" stands for the project's active folder.</summary>
        public void AddSourceFile(IDocument document, string sourceFolder, string fileName, bool select)
        {
            var project = (ProjectDocument)document;
            project.PoolSources.Add((sourceFolder == "*" ? project.ActiveFolder : sourceFolder, fileName, select));
        }

        public void Calculate(IDocument document)
        {
            ((ProjectDocument)document).Calculations++;
        }
    }

    [Export(typeof(IAutomationService))]
    public class AutomationService : ProjectService, IAutomationService
    {
        public AutomationService() : base("Automation Project")
        {
        }

        public void DefineTargetDirectory(IDocument document, string targetDirectory)
        {
            ((ProjectDocument)document).TargetDirectory = targetDirectory;
        }

        public void ClearSources(IDocument document)
        {
            ((ProjectDocument)document).Sources.Clear();
        }

        public void AddFileSource(IDocument document, string fileName)
        {
            ((ProjectDocument)document).Sources.Add(fileName);
        }

        public Task Calculate(IDocument document, CancellationToken cancel)
        {
            if (cancel.IsCancellationRequested)
                return Task.FromCanceled(cancel);
            ((ProjectDocument)document).Calculations++;
            return Task.CompletedTask;
        }
    }

    /// <summary>Processes source files into a target folder; here each result is the source's name in that folder.</summary>
    [Export(typeof(IPostProcessorService))]
    public class PostProcessorService : IPostProcessorService
    {
        public List<string> Results { get; } = new List<string>();

        public Task Calculate(string processingSpecification, string targetDirectory, string[] sourceFiles, API.Remote.IVariableDefinition[] variables, CancellationToken cancel, Func<string, IProgressReporting> createProgress)
        {
            if (cancel.IsCancellationRequested)
                return Task.FromCanceled(cancel);
            // The host shows the whole calculation as one progress, titled after its specification.
            createProgress(Path.GetFileNameWithoutExtension(processingSpecification));
            this.Results.AddRange(sourceFiles.Select(f => Path.Combine(targetDirectory, Path.GetFileName(f))));
            return Task.CompletedTask;
        }
    }

    /// <summary>The open reports are the document manager's documents of the kind "Report".</summary>
    [Export(typeof(IReportingService))]
    public class ReportingService : IReportingService
    {
        private readonly IDocumentManager documentManager;

        [ImportingConstructor]
        public ReportingService(IDocumentManager documentManager)
        {
            this.documentManager = documentManager;
        }

        public IEnumerable<IDocument> GetOpenReports()
        {
            return this.documentManager.Documents.Where(d => (d as HostDocument)?.Kind == "Report").ToList();
        }
    }

    /// <summary>The open data viewers are the document manager's documents of the kind "Data Viewer".</summary>
    [Export(typeof(IDataViewerService))]
    public class DataViewerService : IDataViewerService
    {
        private readonly IDocumentManager documentManager;

        [ImportingConstructor]
        public DataViewerService(IDocumentManager documentManager)
        {
            this.documentManager = documentManager;
        }

        public IEnumerable<IDocument> GetOpenDataViewers()
        {
            return this.documentManager.Documents.Where(d => (d as HostDocument)?.Kind == "Data Viewer").ToList();
        }
    }

    /// <summary>Opens documentation templates, a blank one or one made from an item, and keeps them.</summary>
    [Export(typeof(ITemplateDocumentationService))]
    public class TemplateDocumentationService : ITemplateDocumentationService
    {
        public List<DocumentationItem> Opened { get; } = new List<DocumentationItem>();

        public void Open()
        {
            this.Opened.Add(new DocumentationItem());
        }

        public void OpenFromDocumentationItem(DocumentationItem item)
        {
            this.Opened.Add(item);
        }
    }
}
