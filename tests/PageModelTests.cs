/*
 * Checks two property page view models: one over a recorder's file name generation and one over
 * the setup of a single value readout row. xUnit creates a fresh class instance for each test, so
 * the recorder, the list of raised property names and the list of sent setups all start empty. The
 * recorder page is observed through PropertyChanged, and the settings through the reporter's
 * SetupChanged stream, whose last item holds the limits as they were sent.
 */
using System;
using System.Collections.Generic;
using NorleZo.ArtemiSuite.Recorder.PropertyPages.ViewModels;
using NorleZo.Recorder.UI.Presentation.Contents;
using NorleZo.Variables;
using Xunit;

namespace Recorder.Tests
{
    public class PageModelTests
    {
        private readonly NorleZo.Recorder.Recorder recorder = new NorleZo.Recorder.Recorder();
        /// <summary>
        /// Property names in the order they were raised, which the exact-sequence tests compare
        /// against.
        /// </summary>
        private readonly List<string> raised = new List<string>();
        /// <summary>
        /// Every setup the reporter pushes after CreateSettings has cleared the list.
        /// </summary>
        private readonly List<SingleValueSetup> sent = new List<SingleValueSetup>();

        /// <summary>
        /// The handler is attached after construction, so nothing the constructor raises is
        /// recorded.
        /// </summary>
        private RecorderPropertyPageViewModel CreateRecorderPage()
        {
            var page = new RecorderPropertyPageViewModel(this.recorder);
            page.PropertyChanged += (s, e) => this.raised.Add(e.PropertyName);
            return page;
        }

        /// <summary>
        /// The pattern is written through to the recorder's file name generation, and the derived
        /// name is announced with it.
        /// </summary>
        [Fact]
        public void RecorderPage_SettingThePattern_StoresItAndRaisesPatternAndResultingName()
        {
            var page = this.CreateRecorderPage();

            page.FilenamePattern = "Run1";

            Assert.Equal("Run1", this.recorder.FilenameGeneration.FilenamePattern);
            Assert.Contains(nameof(page.FilenamePattern), this.raised);
            Assert.Contains(nameof(page.ResultingFilename), this.raised);
        }

        /// <summary>
        /// Changing only the base directory raises FilenamePattern, BaseDirectory and
        /// ResultingFilename, in that order and nothing else.
        /// </summary>
        [Fact]
        public void RecorderPage_NewResultingName_RaisesPatternDirectoryAndResultingName()
        {
            var page = this.CreateRecorderPage();

            this.recorder.FilenameGeneration.BaseDirectory = "data";

            Assert.Equal(new[] { nameof(page.FilenamePattern), nameof(page.BaseDirectory), nameof(page.ResultingFilename) }, this.raised);
        }

        /// <summary>
        /// A catalog change raises FilenameCatalog alone.
        /// </summary>
        [Fact]
        public void RecorderPage_NewCatalog_RaisesFilenameCatalog()
        {
            var page = this.CreateRecorderPage();

            this.recorder.FilenameGeneration.Catalog = new PropertyCatalog();

            Assert.Equal(new[] { nameof(page.FilenameCatalog) }, this.raised);
        }

        /// <summary>
        /// After Dispose, later directory and catalog changes raise nothing on the page.
        /// </summary>
        [Fact]
        public void RecorderPage_AfterDispose_RaisesNothing()
        {
            this.CreateRecorderPage().Dispose();

            this.recorder.FilenameGeneration.BaseDirectory = "data";
            this.recorder.FilenameGeneration.Catalog = new PropertyCatalog();

            Assert.Empty(this.raised);
        }

        /// <summary>
        /// Creates a reporter with an id, a name and min/max support, wraps it in settings, and
        /// then clears anything sent so far, so that tests see only their own changes.
        /// </summary>
        private SingleValueSettingsVm CreateSettings()
        {
            SingleValueReporter reporter = new SingleValueContent().Add("CH1/Level", "Level", null, true, null);
            var settings = new SingleValueSettingsVm(reporter);
            reporter.SetupChanged.Subscribe(this.sent.Add);
            this.sent.Clear();
            return settings;
        }

        [Fact]
        public void Settings_ShowTheReporterSetupAndSendAllFourLimits()
        {
            var settings = this.CreateSettings();
            Assert.Equal("CH1/Level", settings.Id);
            Assert.Equal("Level", settings.Name);
            Assert.True(settings.SupportsMinMax);

            // Each setter sends a setup, and the last one carries all four values, so earlier
            // limits are kept when a later one is set.
            settings.Min = 1;
            settings.Max = 9;
            settings.WarningMin = 2;
            settings.WarningMax = 8;

            SingleValueSetup last = this.sent[this.sent.Count - 1];
            Assert.Equal(new double[] { 1, 9, 2, 8 }, new[] { last.UserMin, last.UserMax, last.WarningMin, last.WarningMax });
        }

        /// <summary>
        /// A limit set to NaN is sent as negative infinity for a minimum and positive infinity for
        /// a maximum, while the property still reads back NaN. The index picks the field out of
        /// UserMin, UserMax, WarningMin and WarningMax, in that order.
        /// </summary>
        [Theory]
        [InlineData("Min", 0, double.NegativeInfinity)]
        [InlineData("Max", 1, double.PositiveInfinity)]
        [InlineData("WarningMin", 2, double.NegativeInfinity)]
        [InlineData("WarningMax", 3, double.PositiveInfinity)]
        public void Settings_ClearedLimit_IsSentAsInfinityAndReadsBackNaN(string limit, int index, double sentValue)
        {
            var settings = this.CreateSettings();
            var property = typeof(SingleValueSettingsVm).GetProperty(limit);
            // Setting 5 first makes the later NaN a real change, so a setup is sent for it.
            property.SetValue(settings, 5.0);

            property.SetValue(settings, double.NaN);

            SingleValueSetup last = this.sent[this.sent.Count - 1];
            Assert.Equal(sentValue, new[] { last.UserMin, last.UserMax, last.WarningMin, last.WarningMax }[index]);
            Assert.True(double.IsNaN((double)property.GetValue(settings)));
        }

        /// <summary>
        /// Of the three assignments exactly one setup is sent; the last one, moving away from 0 by
        /// half of float.Epsilon, sends nothing.
        /// </summary>
        [Fact]
        public void Settings_ChangeWithinSingleEpsilon_SendsNothing()
        {
            var settings = this.CreateSettings();
            settings.Min = double.NaN;
            settings.Min = 0;
            settings.Min = float.Epsilon / 2.0;

            Assert.Single(this.sent);
        }
    }
}
