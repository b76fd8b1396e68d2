/*
 * Composes recorder-related parts in MEF containers built from type catalogues and checks what
 * each composed service exposes. RecorderService is expected to create its recorder lazily, on the
 * first read of Recorder, and to announce UPS networks only then. A separate class covers
 * ArtemiSuiteItemProvider, whose composition refills ArtemiSuiteHelper's static members. Settings
 * and documentation tests cover the licence-gated settings list and template opening. LicConfig
 * flags and ArtemiSuiteHelper members are static, so each of those tests sets or asserts the
 * values it relies on, and those values outlive the test.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using NorleZo.ApplicationFramework.Commands;
using NorleZo.ArtemiSuite;
using NorleZo.ArtemiSuite.Recorder;
using NorleZo.ArtemiSuite.Recorder.FlowControl;
using NorleZo.Documentation.Items;
using NorleZo.Recorder;
using NorleZo.Recorder.UI;
using NorleZo.Settings;
using NorleZo.UPS;
using Xunit;
using LicConfig = NorleZo.Recorder.Recorder.LicConfig;

namespace Recorder.Tests
{
    public class RecorderServiceTests
    {
        /// <summary>
        /// Carries no members; the Export attribute alone is what lets a container built with this
        /// type offer it as an IRecorderExtension.
        /// </summary>
        [Export(typeof(IRecorderExtension))]
        public class SimExtension : IRecorderExtension
        {
        }

        /// <summary>
        /// Appends the three parts every recorder test needs, RecorderService, the excitation
        /// player provider and LicenseQuery, to the given extras; calling Compose() with no
        /// arguments yields just those three.
        /// </summary>
        private static CompositionContainer Compose(params Type[] parts)
        {
            return new CompositionContainer(new TypeCatalog(parts.Concat(new[] { typeof(RecorderService), typeof(RecorderExcitationPlayerUpsProvider), typeof(LicenseQuery) })));
        }

        [Fact]
        public void Recorder_FirstAccess_CreatesItOnceAndPublishesItsNetworks()
        {
            using (var container = Compose())
            {
                var service = container.GetExportedValue<IRecorderService>();
                var player = container.GetExportedValue<RecorderExcitationPlayerUpsProvider>();
                int changes = 0;
                player.NetworkChanged += (s, e) => changes++;

                // This first read creates the recorder; exactly one NetworkChanged on the player
                // is expected, after which the player exposes the recorder's excitation network.
                var recorder = service.Recorder;

                Assert.True(service.IsRecorderCreated);
                Assert.Same(recorder, service.Recorder);
                Assert.Equal(1, changes);
                Assert.Same(recorder.ExcitationPlayer.Network, player.Network);
                // The service itself acts as an IUpsNetworkProvider, handing out the network of
                // the recorder's UPS app.
                Assert.Same(recorder.RecorderUpsApp.Network, ((IUpsNetworkProvider)service).Network);
            }
        }

        [Fact]
        public void Network_BeforeFirstUse_IsNullAndCreatesNothing()
        {
            using (var container = Compose())
            {
                var service = container.GetExportedValue<IRecorderService>();

                // Reading Network alone must not force the recorder into existence.
                Assert.Null(((IUpsNetworkProvider)service).Network);
                Assert.False(service.IsRecorderCreated);
            }
        }

        [Fact]
        public void Network_ReadBeforeTheRecorder_IsAnnouncedOnceTheRecorderIsCreated()
        {
            using (var container = Compose())
            {
                var service = container.GetExportedValue<IRecorderService>();
                var provider = (IUpsNetworkProvider)service;
                Assert.Null(provider.Network);
                object announced = null;
                int changes = 0;
                // The handler captures Network at the moment of the event, so the assertion below
                // proves the announced value is already the recorder's network and not the earlier
                // null.
                provider.NetworkChanged += (s, e) => { changes++; announced = provider.Network; };

                var recorder = service.Recorder;
                // A second read returns the existing recorder and raises no further event, which
                // keeps changes at 1.
                _ = service.Recorder;

                Assert.Equal(1, changes);
                Assert.Same(recorder.RecorderUpsApp.Network, announced);
            }
        }

        [Fact]
        public void Recorder_BehindTheRefusedLicence_ClearsEveryLicenceFlag()
        {
            // The flags start as true so that false afterwards shows that creating the recorder
            // under the refused licence cleared all three; being static, the cleared values remain
            // for later tests.
            LicConfig.DecoderEnabled = LicConfig.DataRec4Enabled = LicConfig.IsSoundPowerEnabled = true;
            using (var container = Compose())
            {
                _ = container.GetExportedValue<IRecorderService>().Recorder;
            }

            Assert.False(LicConfig.DecoderEnabled);
            Assert.False(LicConfig.DataRec4Enabled);
            Assert.False(LicConfig.IsSoundPowerEnabled);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Recorder_EnablesTheExportedExtensions(bool exported)
        {
            // SimExtension is in the catalogue only when exported is true, and only then should it
            // appear among the recorder's enabled extensions.
            using (var container = exported ? Compose(typeof(SimExtension)) : Compose())
            {
                var enabled = container.GetExportedValue<IRecorderService>().Recorder.Extensions.Enabled;

                Assert.Equal(exported, enabled.OfType<SimExtension>().Any());
            }
        }

        [Fact]
        public void Dispose_DisposesOnlyACreatedRecorder()
        {
            using (var container = Compose())
            {
                var service = container.GetExportedValue<IRecorderService>();
                ((IDisposable)service).Dispose();
                Assert.False(service.IsRecorderCreated);

                var recorder = service.Recorder;
                ((IDisposable)service).Dispose();
                Assert.True(recorder.IsDisposed);
            }
        }
    }

    /// <summary>Every composed provider refills ArtemiSuiteHelper's static members, so these tests share one class.</summary>
    public class ArtemiSuiteItemProviderTests
    {
        /// <summary>
        /// Parts the provider needs from its host in every test.
        /// </summary>
        private static readonly Type[] HostParts = { typeof(LicenseQuery), typeof(ThreadingService), typeof(DocumentManager), typeof(FileLoadManager) };

        /// <summary>
        /// Parts left out of one test to show how the helper reacts when these services cannot be
        /// imported.
        /// </summary>
        private static readonly Type[] OptionalParts = { typeof(PoolProjectService), typeof(AutomationService), typeof(PostProcessorService), typeof(ReportingService), typeof(DataViewerService) };

        /// <summary>
        /// Wraps a new Recorder, with a title callback that always returns null, then fills the
        /// provider's imports once from the container; this import step is what refills
        /// ArtemiSuiteHelper.
        /// </summary>
        private static ArtemiSuiteItemProvider ComposeProvider(CompositionContainer container)
        {
            var provider = new ArtemiSuiteItemProvider(new NorleZo.Recorder.Recorder(), title => null);
            container.SatisfyImportsOnce(provider);
            return provider;
        }

        [Fact]
        public void Composed_BehindTheRefusedLicence_OffersNoItemsAndHandsTheServicesToTheHelper()
        {
            using (var container = new CompositionContainer(new TypeCatalog(HostParts.Concat(OptionalParts))))
            {
                var provider = ComposeProvider(container);

                // Under the refused licence the provider offers no item factories even though
                // every service is present.
                Assert.Empty(provider.ItemFactories());
                // The helper's statics must hold the very instances the container exports, not
                // copies.
                Assert.Same(container.GetExportedValue<IReportingService>(), ArtemiSuiteHelper.ReportingService);
                Assert.Same(container.GetExportedValue<IDataViewerService>(), ArtemiSuiteHelper.DataViewerService);
                Assert.Same(container.GetExportedValue<IDocumentManager>(), ArtemiSuiteHelper.DocumentManager);
            }
        }

        [Fact]
        public void Composed_WithoutTheOptionalServices_OffersNoItemsAndClearsTheHelpersServices()
        {
            using (var container = new CompositionContainer(new TypeCatalog(HostParts)))
            {
                var provider = ComposeProvider(container);

                Assert.Empty(provider.ItemFactories());
                // Without the optional parts these statics become null, overwriting whatever an
                // earlier test left there.
                Assert.Null(ArtemiSuiteHelper.ReportingService);
                Assert.Null(ArtemiSuiteHelper.DataViewerService);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void CloseAllDataViewersAndReports_ClosesThemOnlyWithADocumentManager(bool withManager)
        {
            using (var container = new CompositionContainer(new TypeCatalog(HostParts.Concat(OptionalParts))))
            {
                ComposeProvider(container);
                var documents = container.GetExportedValue<IDocumentManager>();
                // Only the "Report" and "Data Viewer" documents are expected to be closed; the
                // pool project must stay open.
                var project = new HostDocument("Pool Project", "P1");
                var open = new[] { project, new HostDocument("Report", "R1"), new HostDocument("Data Viewer", "V1") };
                foreach (var document in open)
                    documents.Open(document);
                if (!withManager)
                    ArtemiSuiteHelper.DocumentManager = null;

                ArtemiSuiteHelper.CloseAllDataViewersAndReports();

                // With a manager only the project remains; without one all three stay, in the
                // order they were opened.
                Assert.Equal(withManager ? new[] { project } : open, documents.Documents);
            }
        }
    }

    public class SettingsProviderTests
    {
        [Fact]
        public void Settings_BehindTheRefusedLicence_IsEmpty()
        {
            using (var container = new CompositionContainer(new TypeCatalog(typeof(SettingsProvider), typeof(LicenseQuery))))
            {
                // The refused licence leaves the settings list empty.
                Assert.Empty(container.GetExportedValue<ISettingsProvider>().Settings);
            }
        }
    }

    public class DocumentationServiceTests
    {
        /// <summary>
        /// Both methods throw, letting the last test check that DocumentationService keeps such
        /// failures from escaping.
        /// </summary>
        private class FailingTemplates : ITemplateDocumentationService
        {
            public void Open() => throw new InvalidOperationException("No template.");

            public void OpenFromDocumentationItem(DocumentationItem item) => throw new InvalidOperationException("No template.");
        }

        [Fact]
        public void OpenTemplateFrom_OpensANamedCloneAndLeavesTheOriginal()
        {
            var templates = new TemplateDocumentationService();
            var service = new DocumentationService(new SessionEnvironment(), templates);
            // The expected clone name is the root entity's name, SimFrontend, plus " Documentation
            // Template", while the item's own name "Run 1" is not used.
            var item = new DocumentationItem { Name = "Run 1", RootEntity = { Name = "SimFrontend" } };

            service.OpenTemplateFrom(item);

            var opened = Assert.Single(templates.Opened);
            // The template service receives a separate object, and the original keeps its name.
            Assert.NotSame(item, opened);
            Assert.Equal("SimFrontend Documentation Template", opened.Name);
            Assert.Equal("Run 1", item.Name);
        }

        [Fact]
        public void OpenTemplate_OpensABlankTemplate()
        {
            var templates = new TemplateDocumentationService();

            new DocumentationService(new SessionEnvironment(), templates).OpenTemplate();

            // A blank template opens with no name at all.
            Assert.Null(Assert.Single(templates.Opened).Name);
        }

        [Fact]
        public void GetExampleTemplateLocations_IsTheDocumentationFolderOfProgramData()
        {
            var service = new DocumentationService(new SessionEnvironment(), null);
            var programData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            // Exactly one location is expected: the Documentation folder under
            // CommonApplicationData.
            Assert.Equal(new[] { Path.Combine(programData, "Documentation") }, service.GetExampleTemplateLocations());
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void OpenTemplate_WithoutAWorkingTemplateService_DoesNotThrow(bool failing)
        {
            // false passes no template service at all, true passes one that throws; in both cases
            // neither open call may throw.
            var service = new DocumentationService(new SessionEnvironment(), failing ? new FailingTemplates() : null);

            service.OpenTemplate();
            service.OpenTemplateFrom(new DocumentationItem { RootEntity = { Name = "SimFrontend" } });
        }
    }
}
