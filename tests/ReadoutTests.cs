/*
 * Checks the processors that carry channel data into single value readout rows, both for a sampled
 * channel's block and for a single double value. Each test connects them to one fake channel that
 * implements both channel interfaces. Every row the content creates is collected through its
 * observable; a test sets the channel's block or value, calls Process, and reads the row's value.
 * Binders are tested by casting the object Bind returns to the processor base type for the channel
 * kind.
 */
using System;
using System.Collections.Generic;
using NorleZo.ArtemiSuite.Recorder.Binder;
using NorleZo.Presentation.DataBinding;
using NorleZo.Recorder.UI.Presentation.Contents;
using NorleZo.UPS;
using Xunit;

namespace Recorder.Tests
{
    public class ReadoutTests
    {
        private readonly SingleValueContent content = new SingleValueContent();
        private readonly SimChannel channel = new SimChannel();
        private readonly List<SingleValueReporter> rows = new List<SingleValueReporter>();

        public ReadoutTests()
        {
            // Each new row the content announces is appended here, so Assert.Single means exactly
            // one row was created.
            this.content.SingleValueObservable.Subscribe(this.rows.Add);
        }

        /// <summary>
        /// After a block of 1 and 2 the row shows 2, and Disconnect completes the row's
        /// SetupChanged stream.
        /// </summary>
        [Fact]
        public void SampledBinder_MirrorsTheChannelIntoOneRowUntilDisconnect()
        {
            var processor = (DataConnectorProcessorBase<ISampledChannel>)new SampledToSvContentBinder().Bind(new SingleValueBindingAgent(this.content), "Sim");
            processor.Connect(this.channel);
            this.channel.Block = new float[] { 1, 2 };
            processor.Process();

            SingleValueReporter row = Assert.Single(this.rows);
            Assert.Equal(2f, row.Value);
            bool removed = false;
            row.SetupChanged.Subscribe(s => Assert.Equal("CH1/Level", s.Id), () => removed = true);
            processor.Disconnect();
            Assert.True(removed);
        }

        /// <summary>
        /// The sign is kept: -5 wins over 3 in {-5, 2, 3}, and for -4 and 4, which have equal
        /// magnitude, 4 is shown.
        /// </summary>
        [Theory]
        [InlineData(new float[] { -5, 2, 3 }, -5f)]
        [InlineData(new float[] { -4, 4 }, 4f)]
        public void SampledBlock_ShowsTheSampleOfLargestMagnitude(float[] block, float shown)
        {
            var processor = new SampledToTextContentProcessor(this.content);
            processor.Connect(this.channel);
            this.channel.Block = block;
            processor.Process();

            Assert.Equal(shown, this.rows[0].Value);
        }

        /// <summary>
        /// The double 0.1 is narrowed to the nearest float, which equals the literal 0.1f.
        /// </summary>
        [Fact]
        public void SingleDoublePacket_ShowsItsValueNarrowedToFloat()
        {
            var processor = (DataConnectorProcessorBase<ISingleDoubleChannel>)new SingleToSvContentBinder().Bind(new SingleValueBindingAgent(this.content), "Sim");
            processor.Connect(this.channel);
            this.channel.Value = 0.1;
            processor.Process();

            Assert.Equal(0.1f, Assert.Single(this.rows).Value);
        }

        [Fact]
        public void Rename_ResendsTheSetupWithTheNewName()
        {
            var processor = new SingleToTextContentProcessor(this.content);
            // Connect alone creates the row, before any Process call, so rows[0] exists here.
            processor.Connect(this.channel);
            string shownName = null;
            this.rows[0].SetupChanged.Subscribe(s => shownName = s.Name);

            // Rename sends a new setup with the new name through the row's SetupChanged stream.
            processor.Rename("Pressure");

            Assert.Equal("Pressure", shownName);
        }

        /// <summary>
        /// Enable and Disable before any Connect create no rows and do not throw.
        /// </summary>
        [Fact]
        public void EnableOrDisable_WithoutChannel_DoesNothing()
        {
            var single = new SingleToTextContentProcessor(this.content);
            var sampled = new SampledToTextContentProcessor(this.content);
            single.Enable();
            single.Disable();
            sampled.Enable();
            sampled.Disable();

            Assert.Empty(this.rows);
        }

        /// <summary>
        /// A single fake that serves both channel interfaces; each Packet read wraps the current
        /// Block or Value in a new packet.
        /// </summary>
        private class SimChannel : ISampledChannel, ISingleDoubleChannel
        {
            public string ID => "CH1/Level";
            public string Name { get; set; } = "Level";
            public bool Enabled => true;
            public ChannelConfig Config { get; } = new ChannelConfig();
            public float[] Block { get; set; }
            public double Value { get; set; }
            Packet<float[]> ISampledChannel.Packet => new Packet<float[]>(this.Block);
            Packet<double> ISingleDoubleChannel.Packet => new Packet<double>(this.Value);
        }
    }
}
