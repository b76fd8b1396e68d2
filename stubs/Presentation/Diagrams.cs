// Stand-in for the presentation and chart libraries: contents, charts, templates, axis ranges, their page models, documentation schemas and the online presentation.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using NorleZo.ApplicationEnvironment;
using NorleZo.Presentation;
using NorleZo.Presentation.Contents;
using NorleZo.UGS;
using NorleZo.UGS.Service;

namespace NorleZo.ApplicationEnvironment
{
    public interface IDocumentationSchemaProvider
    {
    }

    public interface IDocumentationSchema
    {
    }
}

namespace NorleZo.Presentation
{
    public interface IContentProvider<out T>
    {
        T Content { get; }
    }

    public interface IPresentationDocumentationSchemaProvider : IDocumentationSchemaProvider
    {
    }

    public class PresentationPage
    {
        public List<Content> Contents { get; } = new List<Content>();
    }
}

namespace NorleZo.Presentation.Contents
{
    public class Content
    {
    }
}

namespace NorleZo.Presentation.Contents.Properties
{
    public static class PresentationContents_Strings
    {
        public static string Title_ImageContentProperties => "Image";
        public static string Title_SingleValuesTableContentProperties => "Single Values Table";
    }
}

namespace NorleZo.Presentation.Contents.ImageContent
{
    public class ImageContent : Content
    {
    }

    public class ImageContentPropertyPageViewModel
    {
        public ImageContentPropertyPageViewModel(IEnumerable<ImageContent> contentProviders, ApplicationFramework.Undo.IUndoService undoService)
        {
            this.ContentProviders = contentProviders.ToList();
            this.UndoService = undoService;
        }

        public IReadOnlyList<ImageContent> ContentProviders { get; }
        public ApplicationFramework.Undo.IUndoService UndoService { get; }
    }

    public class ImageContentPropertyPageView : System.Windows.Controls.UserControl
    {
    }
}

namespace NorleZo.Presentation.Contents.SingleValuesTableContent
{
    public class SingleValuesTableContent : Content
    {
    }

    public class SingleValuesTableContentPropertyPageViewModel : IDisposable
    {
        public SingleValuesTableContentPropertyPageViewModel(SingleValuesTableContent[] contents, IDocumentationSchema documentationSchema, ApplicationFramework.Undo.IUndoService undoService)
        {
            this.Contents = contents;
            this.DocumentationSchema = documentationSchema;
            this.UndoService = undoService;
        }

        public SingleValuesTableContent[] Contents { get; }
        public IDocumentationSchema DocumentationSchema { get; }
        public ApplicationFramework.Undo.IUndoService UndoService { get; }

        public void Dispose()
        {
        }
    }

    public class SingleValuesTableContentPropertyPage : System.Windows.Controls.UserControl
    {
    }
}

namespace NorleZo.Presentation.Contents.TextContent
{
    public class TextContent : Content
    {
        public IPresentationDocumentationSchemaProvider DocumentationSchemaProvider { get; set; }
    }
}

namespace NorleZo.Presentation.Contents.Diagram2DContent
{
    public class Diagram2DContent : Content
    {
        public Diagram2D Chart2D { get; } = new Diagram2D();
    }
}

namespace NorleZo.Presentation.Contents.Diagram2DFContent
{
    public class Diagram2DFContent : Content
    {
        public Diagram2DF Chart2DF { get; } = new Diagram2DF();
    }
}

namespace NorleZo.Presentation.Contents.Diagram2DFRPMContent
{
    public class Diagram2DFRPMContent : Content
    {
        public Diagram2DFRPM Chart2DFRPM { get; } = new Diagram2DFRPM();
    }
}

namespace NorleZo.Presentation.Contents.Diagram3DFContent
{
    public class Diagram3DFContent : Content
    {
        public Diagram3DF Chart3DF { get; } = new Diagram3DF();
    }
}

namespace NorleZo.Presentation.Contents.Diagram3DFRPMContent
{
    public class Diagram3DFRPMContent : Content
    {
        public Diagram3DFRPM Chart3DFRPM { get; } = new Diagram3DFRPM();
    }
}

namespace NorleZo.Presentation.UI
{
    public class ContentViewModel
    {
        public ContentViewModel(Content content)
        {
            this.Content = content;
        }

        public Content Content { get; }
    }

    /// <summary>A box on a presentation page that holds one content.</summary>
    public class ContentBoxEditorViewModel
    {
        public ContentBoxEditorViewModel(Content content)
        {
            this.ContentViewModel = new ContentViewModel(content);
        }

        public ContentViewModel ContentViewModel { get; }
    }
}

namespace NorleZo.UGS
{
    public class Diagram2D
    {
    }

    public class Diagram2DF
    {
    }

    public class Diagram2DFRPM
    {
    }

    public class Diagram3DF
    {
    }

    public class Diagram3DFRPM
    {
    }

    /// <summary>The settings that new charts of a kind start from; Default is shared, so it is edited as a clone.</summary>
    public abstract class DiagramTemplate<TTemplate> where TTemplate : DiagramTemplate<TTemplate>, new()
    {
        public static TTemplate Default { get; } = new TTemplate();

        public string Name { get; set; }

        public TTemplate Clone()
        {
            return (TTemplate)this.MemberwiseClone();
        }
    }

    public class Diagram2DTemplate : DiagramTemplate<Diagram2DTemplate>
    {
    }

    public class Diagram2DFTemplate : DiagramTemplate<Diagram2DFTemplate>
    {
    }

    public class Diagram2DFRPMTemplate : DiagramTemplate<Diagram2DFRPMTemplate>
    {
    }

    public class Diagram3DFTemplate : DiagramTemplate<Diagram3DFTemplate>
    {
    }

    public class Diagram3DFRPMTemplate : DiagramTemplate<Diagram3DFRPMTemplate>
    {
    }
}

namespace NorleZo.UGS.Service
{
    /// <summary>The axis ranges of a content; Empty stands for a content without axes.</summary>
    public class AxisRangesProvider
    {
        public static readonly AxisRangesProvider Empty = new AxisRangesProvider();
    }

    /// <summary>Knows which axis ranges belong to the contents of a presentation.</summary>
    public class PresenterIntegration
    {
        private readonly IDictionary<Content, AxisRangesProvider> providers;

        public PresenterIntegration(IDictionary<Content, AxisRangesProvider> providers)
        {
            this.providers = providers;
        }

        public IEnumerable<AxisRangesProvider> AxisRangesProviders(IEnumerable<Content> contents)
        {
            return contents.Select(c => this.providers.TryGetValue(c, out AxisRangesProvider p) ? p : AxisRangesProvider.Empty);
        }
    }
}

namespace NorleZo.UGS.UI
{
    public class AxisRangePropertyPageModel : IDisposable
    {
        public AxisRangePropertyPageModel(IEnumerable<AxisRangesProvider> providers)
        {
            this.Providers = providers.ToList();
        }

        public IReadOnlyList<AxisRangesProvider> Providers { get; }
        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            this.IsDisposed = true;
        }
    }

    /// <summary>The charts that a chart page edits, with the template and all charts of that kind in the presentation.</summary>
    public abstract class ChartPPContainer<TChart, TTemplate>
    {
        protected ChartPPContainer(ImmutableList<TChart> charts, TTemplate template, ImmutableList<TChart> presentationCharts, IEnumerable<IPresentationDocumentationSchemaProvider> documentationSchemaProviders)
        {
            this.Charts = charts;
            this.Template = template;
            this.PresentationCharts = presentationCharts;
            this.DocumentationSchemaProviders = documentationSchemaProviders;
        }

        public ImmutableList<TChart> Charts { get; }
        public TTemplate Template { get; }
        public ImmutableList<TChart> PresentationCharts { get; }
        public IEnumerable<IPresentationDocumentationSchemaProvider> DocumentationSchemaProviders { get; }
    }

    public class Diagram2DPPContainer : ChartPPContainer<Diagram2D, Diagram2DTemplate>
    {
        public Diagram2DPPContainer(ImmutableList<Diagram2D> charts, Diagram2DTemplate template, ImmutableList<Diagram2D> presentationCharts, IEnumerable<IPresentationDocumentationSchemaProvider> documentationSchemaProviders)
            : base(charts, template, presentationCharts, documentationSchemaProviders)
        {
        }
    }

    public class Diagram2DFPPContainer : ChartPPContainer<Diagram2DF, Diagram2DFTemplate>
    {
        public Diagram2DFPPContainer(ImmutableList<Diagram2DF> charts, Diagram2DFTemplate template, ImmutableList<Diagram2DF> presentationCharts, IEnumerable<IPresentationDocumentationSchemaProvider> documentationSchemaProviders)
            : base(charts, template, presentationCharts, documentationSchemaProviders)
        {
        }
    }

    public class Diagram2DFRPMPPContainer : ChartPPContainer<Diagram2DFRPM, Diagram2DFRPMTemplate>
    {
        public Diagram2DFRPMPPContainer(ImmutableList<Diagram2DFRPM> charts, Diagram2DFRPMTemplate template, ImmutableList<Diagram2DFRPM> presentationCharts, IEnumerable<IPresentationDocumentationSchemaProvider> documentationSchemaProviders)
            : base(charts, template, presentationCharts, documentationSchemaProviders)
        {
        }
    }

    public class Diagram3DFPPContainer : ChartPPContainer<Diagram3DF, Diagram3DFTemplate>
    {
        public Diagram3DFPPContainer(ImmutableList<Diagram3DF> charts, Diagram3DFTemplate template, ImmutableList<Diagram3DF> presentationCharts, IEnumerable<IPresentationDocumentationSchemaProvider> documentationSchemaProviders)
            : base(charts, template, presentationCharts, documentationSchemaProviders)
        {
        }
    }

    public class Diagram3DFRPMPPContainer : ChartPPContainer<Diagram3DFRPM, Diagram3DFRPMTemplate>
    {
        public Diagram3DFRPMPPContainer(ImmutableList<Diagram3DFRPM> charts, Diagram3DFRPMTemplate template, ImmutableList<Diagram3DFRPM> presentationCharts, IEnumerable<IPresentationDocumentationSchemaProvider> documentationSchemaProviders)
            : base(charts, template, presentationCharts, documentationSchemaProviders)
        {
        }
    }

    /// <summary>The template page of a chart kind: the templates it applies to and the copy being edited.</summary>
    public abstract class TemplatePPContainer<TTemplate>
    {
        protected TemplatePPContainer(IEnumerable<TTemplate> targets, TTemplate editedTemplate, bool hasFrequencyAxis)
        {
            this.Targets = targets.ToList();
            this.EditedTemplate = editedTemplate;
            this.HasFrequencyAxis = hasFrequencyAxis;
        }

        public IReadOnlyList<TTemplate> Targets { get; }
        public TTemplate EditedTemplate { get; }
        public bool HasFrequencyAxis { get; }
    }

    public class Diagram2DTemplatePPContainer : TemplatePPContainer<Diagram2DTemplate>
    {
        public Diagram2DTemplatePPContainer(IEnumerable<Diagram2DTemplate> targets, Diagram2DTemplate editedTemplate, bool hasFrequencyAxis)
            : base(targets, editedTemplate, hasFrequencyAxis)
        {
        }
    }

    public class Diagram2DFTemplatePPContainer : TemplatePPContainer<Diagram2DFTemplate>
    {
        public Diagram2DFTemplatePPContainer(IEnumerable<Diagram2DFTemplate> targets, Diagram2DFTemplate editedTemplate, bool hasFrequencyAxis)
            : base(targets, editedTemplate, hasFrequencyAxis)
        {
        }
    }

    public class Diagram2DFRPMTemplatePPContainer : TemplatePPContainer<Diagram2DFRPMTemplate>
    {
        public Diagram2DFRPMTemplatePPContainer(IEnumerable<Diagram2DFRPMTemplate> targets, Diagram2DFRPMTemplate editedTemplate, bool hasFrequencyAxis)
            : base(targets, editedTemplate, hasFrequencyAxis)
        {
        }
    }

    public class Diagram3DFTemplatePPContainer : TemplatePPContainer<Diagram3DFTemplate>
    {
        public Diagram3DFTemplatePPContainer(IEnumerable<Diagram3DFTemplate> targets, Diagram3DFTemplate editedTemplate, bool hasFrequencyAxis)
            : base(targets, editedTemplate, hasFrequencyAxis)
        {
        }
    }

    public class Diagram3DFRPMTemplatePPContainer : TemplatePPContainer<Diagram3DFRPMTemplate>
    {
        public Diagram3DFRPMTemplatePPContainer(IEnumerable<Diagram3DFRPMTemplate> targets, Diagram3DFRPMTemplate editedTemplate, bool hasFrequencyAxis)
            : base(targets, editedTemplate, hasFrequencyAxis)
        {
        }
    }

    /// <summary>The template page of 3D time charts; nothing in this module yields it.</summary>
    public class Diagram3DTemplatePPContainer
    {
    }
}

namespace NorleZo.UGS.UI.DiagramCommon.PropertyPage
{
    /// <summary>The common documentation schema together with the schemas of the given providers.</summary>
    public class MergedDocumentationSchema : IDocumentationSchema
    {
        public MergedDocumentationSchema(IDocumentationSchema common, IEnumerable<IDocumentationSchemaProvider> providers)
        {
            this.Common = common;
            this.Providers = providers.ToList();
        }

        public IDocumentationSchema Common { get; }
        public IReadOnlyList<IDocumentationSchemaProvider> Providers { get; }
    }
}

namespace NorleZo.Recorder.UI.Presentation
{
    /// <summary>The online monitor's presentation: its pages, and the templates of its chart kinds.</summary>
    public class OnlinePresentation
    {
        public static Diagram2DTemplate Template2D { get; } = new Diagram2DTemplate { Name = "2D" };
        public static Diagram2DFTemplate Template2DF { get; } = new Diagram2DFTemplate { Name = "2DF" };
        public static Diagram2DFRPMTemplate Template2DFRPM { get; } = new Diagram2DFRPMTemplate { Name = "2DFRPM" };
        public static Diagram3DFTemplate Template3DF { get; } = new Diagram3DFTemplate { Name = "3DF" };
        public static Diagram3DFRPMTemplate Template3DFRPM { get; } = new Diagram3DFRPMTemplate { Name = "3DFRPM" };

        public List<PresentationPage> PresentationPages { get; } = new List<PresentationPage>();
    }

    /// <summary>What the user focuses in the online monitor: the selected boxes, their analyses and the presentation.</summary>
    public class OnlineAnalysisUserFocusData
    {
        public OnlineAnalysisUserFocusData(IEnumerable<NorleZo.Presentation.UI.ContentBoxEditorViewModel> selection, IEnumerable<ViewModels.OnlineAnalysisContentVm> analyses, IEnumerable<IPresentationDocumentationSchemaProvider> documentationSchemaProviders, PresenterIntegration presenterIntegration, OnlinePresentation presentation)
        {
            this.Selection = selection;
            this.Analyses = analyses;
            this.DocumentationSchemaProviders = documentationSchemaProviders;
            this.PresenterIntegration = presenterIntegration;
            this.Presentation = presentation;
        }

        public IEnumerable<NorleZo.Presentation.UI.ContentBoxEditorViewModel> Selection { get; }
        public IEnumerable<ViewModels.OnlineAnalysisContentVm> Analyses { get; }
        public IEnumerable<IPresentationDocumentationSchemaProvider> DocumentationSchemaProviders { get; }
        public PresenterIntegration PresenterIntegration { get; }
        public OnlinePresentation Presentation { get; }
    }
}
