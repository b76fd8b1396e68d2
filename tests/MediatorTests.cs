/*
 * Exercises the composition mediators that turn a selected or focused object into the objects
 * whose property pages are shown, and the page group each of those objects falls into. Every
 * mediator is checked the same way: FindSubObjects is enumerated and its items are compared in
 * order, GetGroup is fed uninitialized instances of one type, and Invalidated is counted by a
 * handler that increments a local counter. The recorder and task list tests show that a mediator
 * subscribes to its source's change notifications only once enumeration runs to the end, and that
 * Reset ends those subscriptions. The online analysis tests build a one-page presentation through
 * a shared helper and check which wrappers, chart containers, axis pages and templates come out
 * for each kind of selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Runtime.Serialization;
using NorleZo.ArtemiSuite.Recorder.PropertyPages;
using NorleZo.MeasuringSetup.UI.ViewModels;
using NorleZo.Presentation;
using NorleZo.Presentation.Contents;
using NorleZo.Presentation.Contents.Diagram2DContent;
using NorleZo.Presentation.Contents.Diagram2DFContent;
using NorleZo.Presentation.Contents.Diagram2DFRPMContent;
using NorleZo.Presentation.Contents.Diagram3DFContent;
using NorleZo.Presentation.Contents.Diagram3DFRPMContent;
using NorleZo.Presentation.Contents.ImageContent;
using NorleZo.Presentation.UI;
using NorleZo.PropertyPages;
using NorleZo.Recorder.UI.Presentation;
using NorleZo.Recorder.UI.PropertyPage;
using NorleZo.Recorder.UI.PropertyPage.ViewModels;
using NorleZo.Recorder.UI.ViewModels;
using NorleZo.Recorder.UI.ViewModels.MeasurablePoints;
using NorleZo.UGS.Service;
using NorleZo.UGS.UI;
using Xunit;

namespace Recorder.Tests
{
    /// <summary>
    /// Each test builds its own mediator and its own counter, so every Invalidated count starts at
    /// zero.
    /// </summary>
    public class MediatorTests
    {
        /// <summary>
        /// Combination of the three groups that the task list mediator is expected to return for
        /// both the list and its selected item.
        /// </summary>
        private const PropertyPageGroups All = PropertyPageGroups.Context | PropertyPageGroups.Selection | PropertyPageGroups.Document;

        // GetGroup only looks at the runtime type, so an object needs no constructor arguments.
        private static object Blank(Type type) => FormatterServices.GetUninitializedObject(type);

        /// <summary>
        /// MEF builds the mediator from a catalog that holds only its type, so this also shows that
        /// it is exported as ICompositionMediator. The selection itself comes first, followed by
        /// its channel, measurable points, active case and stop conditions.
        /// </summary>
        [Fact]
        public void MeasSetupSelectionMediator_ComposedByMef_YieldsSelectionThenChildren()
        {
            var container = new CompositionContainer(new TypeCatalog(typeof(MeasSetupSelectionMediator)));
            var mediator = container.GetExportedValue<ICompositionMediator>();
            var selection = new MeasSetupSelection("channel", new MeasurablePointsViewModel(), new CaseViewModelEx(), "stop");

            Assert.Equal(
                new object[] { selection, selection.ChannelViewModel, selection.MeasurablePoints, selection.ActiveCase, selection.StopConditions },
                mediator.FindSubObjects(selection));
        }

        /// <summary>
        /// Parts of a measuring setup selection group as Selection, while the selection itself is
        /// the Context.
        /// </summary>
        [Theory]
        [InlineData(typeof(MeasurablePointsViewModel), PropertyPageGroups.Selection)]
        [InlineData(typeof(CaseViewModelEx), PropertyPageGroups.Selection)]
        [InlineData(typeof(AnalogSensorPropertyPageVm), PropertyPageGroups.Selection)]
        [InlineData(typeof(AnalogSensorChannelPropertyPageVm), PropertyPageGroups.Selection)]
        [InlineData(typeof(MeasSetupSelection), PropertyPageGroups.Context)]
        public void MeasSetupSelectionMediator_GetGroup(Type type, PropertyPageGroups expected)
        {
            Assert.Equal(expected, new MeasSetupSelectionMediator().GetGroup(Blank(type)));
        }

        /// <summary>
        /// Wraps a recorder configuration built around a new recorder, with its other constructor
        /// arguments null or false, together with whatever selection object the test passes in.
        /// </summary>
        private static RecorderConfigurationSelection RecorderSelection(object selection) =>
            new RecorderConfigurationSelection(new RecorderConfigurationViewModel(new NorleZo.Recorder.Recorder(), null, null, false, null, null), selection);

        /// <summary>
        /// Enumeration yields the recorder first and then the selection; replacing the file name
        /// catalog afterwards raises Invalidated exactly once.
        /// </summary>
        [Fact]
        public void RecorderMediator_YieldsRecorderAndSelection_AndInvalidatesOnCatalogChange()
        {
            var mediator = new RecorderMediator();
            int invalidations = 0;
            mediator.Invalidated += (s, e) => invalidations++;
            var composition = RecorderSelection("channel");
            var recorder = composition.RecorderConfiguration.Recorder;

            Assert.Equal(new object[] { recorder, "channel" }, mediator.FindSubObjects(composition).ToList());
            // A new catalog is the change the mediator reports once the full list above has been
            // read.
            recorder.FilenameGeneration.Catalog = new NorleZo.Variables.PropertyCatalog();
            Assert.Equal(1, invalidations);
        }

        /// <summary>
        /// A null selection is left out rather than yielded, so only the recorder comes back.
        /// </summary>
        [Fact]
        public void RecorderMediator_NullSelection_YieldsOnlyRecorder()
        {
            var composition = RecorderSelection(null);

            Assert.Equal(new object[] { composition.RecorderConfiguration.Recorder }, new RecorderMediator().FindSubObjects(composition));
        }

        /// <summary>
        /// Pins down the subscription lifecycle in three stages: a partial read, two full reads and
        /// a Reset, with the catalog replaced after each stage.
        /// </summary>
        [Fact]
        public void RecorderMediator_CatalogSubscription_OnlyAfterFullEnumeration_OncePerMediator_UntilReset()
        {
            var mediator = new RecorderMediator();
            int invalidations = 0;
            mediator.Invalidated += (s, e) => invalidations++;
            var composition = RecorderSelection("channel");
            var generation = composition.RecorderConfiguration.Recorder.FilenameGeneration;

            // Take(2) receives both items but never asks for a third, so the sequence does not
            // reach its end; no subscription exists yet, and the catalog change below is not
            // reported.
            mediator.FindSubObjects(composition).Take(2).ToList();
            generation.Catalog = new NorleZo.Variables.PropertyCatalog();
            Assert.Equal(0, invalidations);

            // Two complete reads still lead to a single invalidation below, so a second full
            // enumeration does not add a second subscription.
            mediator.FindSubObjects(composition).ToList();
            mediator.FindSubObjects(composition).ToList();
            generation.Catalog = new NorleZo.Variables.PropertyCatalog();
            Assert.Equal(1, invalidations);

            // After Reset the catalog change is no longer reported, and the count stays at 1.
            mediator.Reset();
            generation.Catalog = new NorleZo.Variables.PropertyCatalog();
            Assert.Equal(1, invalidations);
        }

        /// <summary>
        /// In this mediator MeasSetupSelection is a part and groups as Selection, unlike in the
        /// measuring setup mediator; the event channel page view models are parts too, and the
        /// recorder is the Context.
        /// </summary>
        [Theory]
        [InlineData(typeof(MeasSetupSelection), PropertyPageGroups.Selection)]
        [InlineData(typeof(CanEventChannelPpVm), PropertyPageGroups.Selection)]
        [InlineData(typeof(FlexEventChannelPpVm), PropertyPageGroups.Selection)]
        [InlineData(typeof(BinaryEventChannelPpVm), PropertyPageGroups.Selection)]
        [InlineData(typeof(NorleZo.Recorder.Recorder), PropertyPageGroups.Context)]
        public void RecorderMediator_GetGroup(Type type, PropertyPageGroups expected)
        {
            Assert.Equal(expected, new RecorderMediator().GetGroup(Blank(type)));
        }

        /// <summary>
        /// Both the list and its selected item fall into all three groups. Changing SelectedItem
        /// raises Invalidated once, and nothing more is raised after Reset.
        /// </summary>
        [Fact]
        public void TaskListMediator_YieldsListAndItem_InvalidatesOnSelectionUntilReset()
        {
            var mediator = new TaskListMediator();
            int invalidations = 0;
            mediator.Invalidated += (s, e) => invalidations++;
            var taskList = new TaskListViewModel { SelectedItem = "task 1" };

            var objects = mediator.FindSubObjects(taskList).ToList();
            Assert.Equal(new object[] { taskList, "task 1" }, objects);
            Assert.All(objects, o => Assert.Equal(All, mediator.GetGroup(o)));

            taskList.SelectedItem = "task 2";
            Assert.Equal(1, invalidations);

            mediator.Reset();
            taskList.SelectedItem = "task 3";
            Assert.Equal(1, invalidations);
        }

        /// <summary>
        /// Reading at most two items leaves the mediator unsubscribed, so setting SelectedItem
        /// afterwards raises nothing.
        /// </summary>
        [Fact]
        public void TaskListMediator_PartialEnumeration_DoesNotSubscribe()
        {
            var mediator = new TaskListMediator();
            int invalidations = 0;
            mediator.Invalidated += (s, e) => invalidations++;
            var taskList = new TaskListViewModel();

            mediator.FindSubObjects(taskList).Take(2).ToList();
            taskList.SelectedItem = "task";

            Assert.Equal(0, invalidations);
        }

        /// <summary>
        /// Builds the focus data the online analysis mediator reads. One presentation page holds
        /// the selected contents followed by the others, each selected content gets a content box
        /// editor view model, and each of the requested analyses gets a fresh analysis view model.
        /// The axis dictionary, empty by default, maps contents to axis range providers for the
        /// presenter integration.
        /// </summary>
        private static OnlineAnalysisUserFocusData Focus(IEnumerable<Content> selected, IEnumerable<Content> others = null, int analyses = 1, IDictionary<Content, AxisRangesProvider> axes = null)
        {
            var presentation = new OnlinePresentation();
            var page = new PresentationPage();
            // Selected contents come first, which fixes the order of presentation-wide chart
            // lists: the selected contents and then the others.
            page.Contents.AddRange(selected.Concat(others ?? new Content[0]));
            presentation.PresentationPages.Add(page);
            return new OnlineAnalysisUserFocusData(
                selected.Select(c => new ContentBoxEditorViewModel(c)).ToList(),
                Enumerable.Range(0, analyses).Select(_ => new OnlineAnalysisContentVm(new AnalyseViewModel())).ToList(),
                new IPresentationDocumentationSchemaProvider[0],
                new PresenterIntegration(axes ?? new Dictionary<Content, AxisRangesProvider>()),
                presentation);
        }

        /// <summary>
        /// Only the immediate base type is checked, so a match means the object's class derives
        /// directly from a closed ChartPPContainer&lt;,&gt;.
        /// </summary>
        private static bool IsChartContainer(object o) => o.GetType().BaseType.IsGenericType && o.GetType().BaseType.GetGenericTypeDefinition() == typeof(ChartPPContainer<,>);

        /// <summary>
        /// Two images give three objects: the single analysis, a List&lt;ImageContent&gt; of the
        /// selected images, and wrappers whose Content returns the same images in the same order.
        /// </summary>
        [Fact]
        public void OnlineAnalysisMediator_ImageSelection_YieldsAnalysisContentsAndWrappers()
        {
            var images = new[] { new ImageContent(), new ImageContent() };
            var focus = Focus(images);

            var objects = new OnlineAnalysisUserFocusDataMediator().FindSubObjects(focus).ToList();

            Assert.Equal(3, objects.Count);
            Assert.Same(focus.Analyses.Single(), objects[0]);
            Assert.Equal(images, Assert.IsType<List<ImageContent>>(objects[1]));
            Assert.Equal(images, Assert.IsAssignableFrom<IEnumerable<ImageContentUserFocusData>>(objects[2]).Select(w => w.Content));
        }

        /// <summary>
        /// Traced cases: no analyses gives 0; one analysis with settings gives 2, the analysis
        /// wrapper and its AnalyseViewModel; two analyses give 0 even with settings, because none
        /// is yielded when there is more than one.
        /// </summary>
        [Theory]
        [InlineData(0, false, 0)]
        [InlineData(1, true, 2)]
        [InlineData(2, true, 0)]
        public void OnlineAnalysisMediator_YieldsAnalysisOnlyWhenSingle_AndItsSettingsWhenItHasAny(int analyses, bool hasSettings, int expected)
        {
            var focus = Focus(new[] { new ImageContent() }, analyses: analyses);
            foreach (var analysis in focus.Analyses)
            {
                analysis.AnalysisViewModel.HasSettings = hasSettings;
            }

            var objects = new OnlineAnalysisUserFocusDataMediator().FindSubObjects(focus);

            Assert.Equal(expected, objects.Count(o => o is OnlineAnalysisContentVm || o is AnalyseViewModel));
        }

        /// <summary>
        /// Charts holds only the selected diagrams' charts, while PresentationCharts lists every 2D
        /// chart on the presentation's pages, here three, and skips the image. Template is the
        /// presentation's static 2D template.
        /// </summary>
        [Fact]
        public void OnlineAnalysisMediator_2DSelection_ContainerHoldsAllPresentationCharts()
        {
            var selected = new[] { new Diagram2DContent(), new Diagram2DContent() };
            var other = new Diagram2DContent();

            var container = new OnlineAnalysisUserFocusDataMediator().FindSubObjects(Focus(selected, new Content[] { other, new ImageContent() }))
                .OfType<Diagram2DPPContainer>().Single();

            Assert.Equal(selected.Select(c => c.Chart2D), container.Charts);
            Assert.Equal(new[] { selected[0].Chart2D, selected[1].Chart2D, other.Chart2D }, container.PresentationCharts);
            Assert.Same(OnlinePresentation.Template2D, container.Template);
        }

        /// <summary>
        /// A selection of two contents of a single chart kind yields exactly one chart container,
        /// of the matching container type.
        /// </summary>
        [Theory]
        [InlineData(typeof(Diagram2DFContent), typeof(Diagram2DFPPContainer))]
        [InlineData(typeof(Diagram2DFRPMContent), typeof(Diagram2DFRPMPPContainer))]
        [InlineData(typeof(Diagram3DFContent), typeof(Diagram3DFPPContainer))]
        [InlineData(typeof(Diagram3DFRPMContent), typeof(Diagram3DFRPMPPContainer))]
        public void OnlineAnalysisMediator_UniformChartSelection_YieldsItsContainer(Type content, Type container)
        {
            var selected = new[] { (Content)Activator.CreateInstance(content), (Content)Activator.CreateInstance(content) };

            var objects = new OnlineAnalysisUserFocusDataMediator().FindSubObjects(Focus(selected));

            Assert.IsType(container, Assert.Single(objects, IsChartContainer));
        }

        /// <summary>
        /// A 2D diagram next to an image gives one List&lt;Content&gt; for the mixed selection and
        /// no chart container at all.
        /// </summary>
        [Fact]
        public void OnlineAnalysisMediator_MixedSelection_YieldsContentListWithoutChartContainer()
        {
            var objects = new OnlineAnalysisUserFocusDataMediator().FindSubObjects(Focus(new Content[] { new Diagram2DContent(), new ImageContent() })).ToList();

            Assert.Single(objects.OfType<List<Content>>());
            Assert.DoesNotContain(objects, IsChartContainer);
        }

        /// <summary>
        /// With no provider in the axis dictionary, no axis range page appears. With one content
        /// mapped, the page's providers line up with the selected contents, using
        /// AxisRangesProvider.Empty for the unmapped image. Reset disposes the page model the
        /// mediator created.
        /// </summary>
        [Fact]
        public void OnlineAnalysisMediator_AxisPage_OnlyForARealProvider_DisposedOnReset()
        {
            var mediator = new OnlineAnalysisUserFocusDataMediator();
            var plain = new ImageContent();
            var withAxes = new Diagram2DContent();
            var provider = new AxisRangesProvider();

            Assert.Empty(mediator.FindSubObjects(Focus(new Content[] { plain, withAxes })).OfType<AxisRangePropertyPageModel>());

            var axes = new Dictionary<Content, AxisRangesProvider> { [withAxes] = provider };
            var model = mediator.FindSubObjects(Focus(new Content[] { plain, withAxes }, axes: axes)).OfType<AxisRangePropertyPageModel>().Single();
            // Traced order: the image has no entry and maps to Empty, and the diagram maps to its
            // provider.
            Assert.Equal(new[] { AxisRangesProvider.Empty, provider }, model.Providers);

            mediator.Reset();
            Assert.True(model.IsDisposed);
        }

        /// <summary>
        /// An empty selection yields only the five chart template containers, in the order 2DF, 2DF
        /// RPM, 2D, 3DF, 3DF RPM, with nothing for the single analysis.
        /// </summary>
        [Fact]
        public void OnlineAnalysisMediator_NoSelection_YieldsTheFiveTemplates()
        {
            var objects = new OnlineAnalysisUserFocusDataMediator().FindSubObjects(Focus(new Content[0]));

            Assert.Equal(
                new[] { typeof(Diagram2DFTemplatePPContainer), typeof(Diagram2DFRPMTemplatePPContainer), typeof(Diagram2DTemplatePPContainer), typeof(Diagram3DFTemplatePPContainer), typeof(Diagram3DFRPMTemplatePPContainer) },
                objects.Select(o => o.GetType()));
        }

        /// <summary>
        /// Replacing the single analysis's view model after a full enumeration raises Invalidated
        /// once, while the enumeration itself raised none.
        /// </summary>
        [Fact]
        public void OnlineAnalysisMediator_LaterAnalysisChange_Invalidates()
        {
            var mediator = new OnlineAnalysisUserFocusDataMediator();
            int invalidations = 0;
            mediator.Invalidated += (s, e) => invalidations++;
            var focus = Focus(new[] { new ImageContent() });

            mediator.FindSubObjects(focus).ToList();
            Assert.Equal(0, invalidations);

            focus.Analyses.Single().AnalysisViewModel = new AnalyseViewModel();
            Assert.Equal(1, invalidations);
        }

        /// <summary>
        /// Chart containers and the axis page group as ChartPresentation; image lists and analysis
        /// wrappers as TextPresentation; the analysis view model as TextAnalysisChain; templates as
        /// ChartPresentationTemplate; and ContentViewModel as Context.
        /// </summary>
        [Theory]
        [InlineData(typeof(Diagram2DPPContainer), PropertyPageGroups.ChartPresentation)]
        [InlineData(typeof(AxisRangePropertyPageModel), PropertyPageGroups.ChartPresentation)]
        [InlineData(typeof(List<ImageContent>), PropertyPageGroups.TextPresentation)]
        [InlineData(typeof(List<ImageContentUserFocusData>), PropertyPageGroups.TextPresentation)]
        [InlineData(typeof(OnlineAnalysisContentVm), PropertyPageGroups.TextPresentation)]
        [InlineData(typeof(AnalyseViewModel), PropertyPageGroups.TextAnalysisChain)]
        [InlineData(typeof(Diagram2DTemplatePPContainer), PropertyPageGroups.ChartPresentationTemplate)]
        [InlineData(typeof(ContentViewModel), PropertyPageGroups.Context)]
        public void OnlineAnalysisMediator_GetGroup(Type type, PropertyPageGroups expected)
        {
            Assert.Equal(expected, new OnlineAnalysisUserFocusDataMediator().GetGroup(Blank(type)));
        }
    }
}
