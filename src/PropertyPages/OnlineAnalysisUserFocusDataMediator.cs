/*
 * The mediator turns an online-analysis user focus into the objects that property pages are built
 * from, and assigns each object to a page group. FindSubObjects is a lazy iterator. With a
 * selection it yields the single analysis and its settings, a typed list of the selected contents,
 * per-type focus data and an axis range model. It also yields one diagram container per diagram
 * kind, but only when every selected content is of that kind. With no selection but a
 * presentation, it yields template containers built from cloned defaults. The resources field
 * holds what an enumeration subscribes to or creates; it is cleared when a new enumeration starts
 * and on reset.
 */
namespace NorleZo.ArtemiSuite.Recorder.PropertyPages
{
    using NorleZo.Presentation;
    using NorleZo.Presentation.Contents;
    using NorleZo.Presentation.Contents.Diagram2DContent;
    using NorleZo.Presentation.Contents.Diagram2DFContent;
    using NorleZo.Presentation.Contents.Diagram2DFRPMContent;
    using NorleZo.Presentation.Contents.Diagram3DFContent;
    using NorleZo.Presentation.Contents.Diagram3DFRPMContent;
    using NorleZo.Presentation.Contents.ImageContent;
    using NorleZo.Presentation.Contents.SingleValuesTableContent;
    using NorleZo.Presentation.Contents.TextContent;
    using NorleZo.Presentation.UI;
    using NorleZo.PropertyPages;
    using NorleZo.Recorder.OnlineAnalysis;
    using NorleZo.Recorder.UI;
    using NorleZo.Recorder.UI.Presentation;
    using NorleZo.Recorder.UI.ViewModels;
    using NorleZo.UGS;
    using NorleZo.UGS.Service;
    using NorleZo.UGS.UI;
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Linq;
    using System.Reactive.Disposables;
    using System.Reactive.Linq;

    /// <summary>A composition mediator that supports <see cref="OnlineAnalysisUserFocusData"/>.</summary>
    [ExportCompositionMediator(typeof(OnlineAnalysisUserFocusData))]
    public class OnlineAnalysisUserFocusDataMediator : CompositionMediator<OnlineAnalysisUserFocusData>
    {
        /// <summary>
        /// Holds the analysis-change subscription and the axis range model from the latest
        /// enumeration; CompositeDisposable.Clear disposes whatever it holds.
        /// </summary>
        private readonly CompositeDisposable resources = new CompositeDisposable();

        /// <summary>
        /// As an iterator, none of this body runs until the caller enumerates the result, and each
        /// new enumeration clears and rebuilds the resources. Steps near the end, such as setting
        /// text content providers, happen only if the enumeration gets that far.
        /// </summary>
        public override IEnumerable<object> FindSubObjects(OnlineAnalysisUserFocusData composition)
        {
            // Disposes the previous enumeration's subscription and axis model, so a selection that
            // is no longer focused stops calling Invalidate.
            this.resources.Clear();
            if (composition.Selection.Any())
            {
                // The analysis and its settings are shown only for exactly one analysis; with two
                // or more, neither is yielded.
                if (composition.Analyses.Count() == 1)
                {
                    OnlineAnalysisContentVm analysis = composition.Analyses.First();
                    yield return analysis;

                    // Skip(1) drops the first value the observable emits, so only later analysis
                    // changes call Invalidate.
                    this.resources.Add(analysis.AnalysisChangedObs.Skip(1).Subscribe(model => this.Invalidate()));

                    // The settings page is yielded only when a view model exists and reports that
                    // it has settings.
                    if (analysis.AnalysisViewModel != null && analysis.AnalysisViewModel.HasSettings)
                    {
                        yield return analysis.AnalysisViewModel;
                    }
                }

                var contentViewModels =
                    composition.Selection
                        .Select(box => box.ContentViewModel)
                        .ToImmutableList();

                var selectedContents = contentViewModels.ConvertAll(vm => vm.Content);

                // First cannot fail here, because the Any check above ensures at least one
                // selected box.
                var firstType = selectedContents.First().GetType();
                // Compares exact runtime types, so a subclass counts as different from its base
                // type.
                var allSameType =
                    selectedContents
                        .All(c => c.GetType() == firstType);
                // Two ImageContent items give a List<ImageContent>; an ImageContent mixed with a
                // TextContent gives a List<Content>. Every content added therefore matches the
                // list's element type.
                var list = getList(allSameType ? firstType : typeof(Content));
                selectedContents.ForEach(c => list.Add(c));

                yield return list;

                // Per-type focus data is offered only when all selected contents share one exact
                // type. It is yielded as a lazy sequence that wraps each content on enumeration.
                if (allSameType)
                {
                    if (firstType == typeof(ImageContent))
                    {
                        yield return selectedContents.OfType<ImageContent>().Select(i => new ImageContentUserFocusData(i));
                    }

                    if (firstType == typeof(SingleValuesTableContent))
                    {
                        yield return selectedContents.OfType<SingleValuesTableContent>().Select(i => new SingleValuesTableContentUserFocusData(i, composition.DocumentationSchemaProviders));
                    }
                }

                var axisRangesProviders =
                    composition.PresenterIntegration.AxisRangesProviders(selectedContents)
                        .ToImmutableList();

                // The axis page appears only if at least one provider differs from
                // AxisRangesProvider.Empty. The model goes into resources, so the next enumeration
                // or a reset disposes it.
                if (axisRangesProviders.Any(p => p != AxisRangesProvider.Empty))
                {
                    var axisRangeModel = new AxisRangePropertyPageModel(axisRangesProviders);

                    this.resources.Add(axisRangeModel);

                    yield return axisRangeModel;
                }

                // The same providers are passed to every diagram container and used for the text
                // contents below.
                IEnumerable<IPresentationDocumentationSchemaProvider> docuSchema = composition.DocumentationSchemaProviders;
                ImmutableList<Diagram2D> diagram2Ds =
                    selectedContents.OfType<Diagram2DContent>()
                        .Select(c => c.Chart2D)
                        .ToImmutableList();

                if (diagram2Ds.Any())
                {
                    // A mixed selection yields no 2D container, even if some of the selected
                    // contents are 2D diagrams. The same all-or-nothing rule applies to each
                    // diagram kind below.
                    if (composition.Selection.All(box => box.ContentViewModel.Content is Diagram2DContent))
                    {
                        // Collects the 2D charts from every page of the presentation, not only the
                        // selected ones, and passes them to the container with the online 2D
                        // template.
                        ImmutableList<Diagram2D> diagram2DsPres =
                            composition.Presentation.PresentationPages
                                .SelectMany(p => p.Contents)
                                .OfType<Diagram2DContent>()
                                .Select(c => c.Chart2D)
                                .ToImmutableList();

                        yield return new Diagram2DPPContainer(diagram2Ds, OnlinePresentation.Template2D, diagram2DsPres, docuSchema);
                    }
                }

                ImmutableList<Diagram2DF> diagram2DFs =
                    selectedContents.OfType<Diagram2DFContent>()
                        .Select(c => c.Chart2DF)
                        .ToImmutableList();

                if (diagram2DFs.Any())
                {
                    if (composition.Selection.All(box => box.ContentViewModel.Content is Diagram2DFContent))
                    {
                        ImmutableList<Diagram2DF> diagram2DFsPres =
                            composition.Presentation.PresentationPages
                                .SelectMany(p => p.Contents)
                                .OfType<Diagram2DFContent>()
                                .Select(c => c.Chart2DF)
                                .ToImmutableList();

                        if (diagram2DFs.Any())
                        {
                            yield return new Diagram2DFPPContainer(diagram2DFs, OnlinePresentation.Template2DF, diagram2DFsPres, docuSchema);
                        }
                    }
                }

                // Separate from the Diagram2DF check above; OfType matches by class, so the two
                // kinds are filtered independently.
                ImmutableList<Diagram2DFRPM> diagram2DFRPMs =
                    selectedContents.OfType<Diagram2DFRPMContent>()
                        .Select(c => c.Chart2DFRPM)
                        .ToImmutableList();

                if (diagram2DFRPMs.Any())
                {
                    if (composition.Selection.All(box => box.ContentViewModel.Content is Diagram2DFRPMContent))
                    {
                        ImmutableList<Diagram2DFRPM> diagram2DFRPMsPres =
                            composition.Presentation.PresentationPages
                                .SelectMany(p => p.Contents)
                                .OfType<Diagram2DFRPMContent>()
                                .Select(c => c.Chart2DFRPM)
                                .ToImmutableList();

                        if (diagram2DFRPMs.Any())
                        {
                            yield return new Diagram2DFRPMPPContainer(diagram2DFRPMs, OnlinePresentation.Template2DFRPM, diagram2DFRPMsPres, docuSchema);
                        }
                    }
                }

                ImmutableList<Diagram3DF> diagram3DFs =
                    selectedContents.OfType<Diagram3DFContent>()
                        .Select(c => c.Chart3DF)
                        .ToImmutableList();

                if (diagram3DFs.Any())
                {
                    if (composition.Selection.All(box => box.ContentViewModel.Content is Diagram3DFContent))
                    {
                        ImmutableList<Diagram3DF> diagram3DFsPres =
                            composition.Presentation.PresentationPages
                                .SelectMany(p => p.Contents)
                                .OfType<Diagram3DFContent>()
                                .Select(c => c.Chart3DF)
                                .ToImmutableList();

                        if (diagram3DFs.Any())
                        {
                            yield return new Diagram3DFPPContainer(diagram3DFs, OnlinePresentation.Template3DF, diagram3DFsPres, docuSchema);
                        }
                    }
                }

                ImmutableList<Diagram3DFRPM> diagram3DFRPMs =
                    selectedContents.OfType<Diagram3DFRPMContent>()
                        .Select(c => c.Chart3DFRPM)
                        .ToImmutableList();

                if (diagram3DFRPMs.Any())
                {
                    if (composition.Selection.All(box => box.ContentViewModel.Content is Diagram3DFRPMContent))
                    {
                        ImmutableList<Diagram3DFRPM> diagram3DFRPMsPres =
                            composition.Presentation.PresentationPages
                                .SelectMany(p => p.Contents)
                                .OfType<Diagram3DFRPMContent>()
                                .Select(c => c.Chart3DFRPM)
                                .ToImmutableList();

                        if (diagram3DFRPMs.Any())
                        {
                            yield return new Diagram3DFRPMPPContainer(diagram3DFRPMs, OnlinePresentation.Template3DFRPM, diagram3DFRPMsPres, docuSchema);
                        }
                    }
                }

                // Each selected text content gets the first documentation schema provider, or null
                // when there is none.
                foreach (var textContent in selectedContents.OfType<TextContent>())
                {
                    textContent.DocumentationSchemaProvider = docuSchema.FirstOrDefault();
                }
            }
            else if (composition.Presentation != null)
            {
                // Reached only with no selection and a non-null presentation; with neither,
                // nothing is yielded. Each container gets its own Clone of the default template
                // rather than Default itself.
                yield return new Diagram2DFTemplatePPContainer(new[] { OnlinePresentation.Template2DF }, Diagram2DFTemplate.Default.Clone(), true);
                yield return new Diagram2DFRPMTemplatePPContainer(new[] { OnlinePresentation.Template2DFRPM }, Diagram2DFRPMTemplate.Default.Clone(), true);
                yield return new Diagram2DTemplatePPContainer(new[] { OnlinePresentation.Template2D }, Diagram2DTemplate.Default.Clone(), false);
                yield return new Diagram3DFTemplatePPContainer(new[] { OnlinePresentation.Template3DF }, Diagram3DFTemplate.Default.Clone(), true);
                yield return new Diagram3DFRPMTemplatePPContainer(new[] { OnlinePresentation.Template3DFRPM }, Diagram3DFRPMTemplate.Default.Clone(), true);
            }
        }

        /// <summary>
        /// The checks run in order. A list from getList, such as List&lt;ImageContent&gt;, matches
        /// IEnumerable&lt;Content&gt; through covariance and lands in TextPresentation. Diagram
        /// containers and the axis model go to ChartPresentation, and AnalyseViewModel goes to
        /// TextAnalysisChain. The template containers go to ChartPresentationTemplate, and anything
        /// else goes to the base class.
        /// </summary>
        public override PropertyPageGroups GetGroup(object subObject) =>
            subObject is Diagram2DPPContainer or
                Diagram3DFPPContainer or
                Diagram3DFRPMPPContainer or
                Diagram2DFPPContainer or
                Diagram2DFRPMPPContainer or
                AxisRangePropertyPageModel
            ? PropertyPageGroups.ChartPresentation :
                subObject is ContentBoxEditorViewModel or
                    IEnumerable<Content> or
                    IEnumerable<ImageContentUserFocusData> or
                    IEnumerable<SingleValuesTableContentUserFocusData>
                    ? PropertyPageGroups.TextPresentation
                    : subObject is OnlineAnalysisContentVm or
                        AnalysisChainTrigger
                        ? PropertyPageGroups.TextPresentation
                        : subObject is AnalyseViewModel
                            ? PropertyPageGroups.TextAnalysisChain :
                                subObject is Diagram2DTemplatePPContainer or
                                    Diagram3DTemplatePPContainer or
                                    Diagram3DFTemplatePPContainer or
                                    Diagram3DFRPMTemplatePPContainer or
                                    Diagram2DFTemplatePPContainer or
                                    Diagram2DFRPMTemplatePPContainer
                                    ? PropertyPageGroups.ChartPresentationTemplate
                                    : base.GetGroup(subObject);

        /// <summary>
        /// Disposing the held items here ends the analysis subscription and releases the axis
        /// model, even when no new enumeration follows.
        /// </summary>
        protected override void OnReset()
        {
            this.resources.Clear();
        }

        /// <summary>
        /// Builds a List&lt;T&gt; for a type known only at runtime and returns it as the
        /// non-generic IList, so Add takes object. The list's own IList.Add rejects an item not of
        /// that type with ArgumentException.
        /// </summary>
        private static System.Collections.IList getList(Type type)
        {
            return (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
        }
    }
}
