/*
 * Feeds sampled channel packets into a single-value text display. When its channel connects, the
 * processor registers a reporter with the shared SingleValueContent. It refreshes that reporter's
 * name, range, enabled state and quantity whenever the channel is enabled, disabled, renamed or
 * starts a new stream, and removes the reporter on disconnect. For each packet it reports one
 * number: the sample with the largest magnitude.
 */
using NorleZo.Accelerators;
using NorleZo.Presentation.DataBinding;
using NorleZo.Recorder.UI.Presentation.Contents;
using NorleZo.Recorder.UI.ViewModels;
using NorleZo.UPS;
using NorleZo.UPS.TransportLayer;
using System;
using System.Collections.Generic;

namespace NorleZo.ArtemiSuite.Recorder.Binder
{
    public class SampledToTextContentProcessor : DataConnectorProcessorBase<ISampledChannel>
    {
        private readonly SingleValueContent singleValueContent;
        /// <summary>
        /// Created in connect and removed in disconnect; onProcess and initialize use it without a
        /// null check, so they depend on connect having run first.
        /// </summary>
        private SingleValueReporter reporter;

        public SampledToTextContentProcessor(SingleValueContent svContent)
        {
            singleValueContent = svContent;
        }

        protected override void onEnable()
        {
            initialize();
        }

        protected override void onDisable()
        {
            initialize();
        }
        protected override void onNewStream()
        {
            initialize();
        }

        protected override void onConnected()
        {
            connect();
            base.onConnected();
        }

        protected override void onDisconnecting()
        {
            disconnect();
            base.onDisconnecting();
        }

        protected override void onNewName(string name)
        {
            base.onNewName(name);
            initialize();
        }

        protected override void onProcess()
        {
            MinMaxValueIndex<float> mmv = Vectorized.MinMaxIndex(inChannel.Packet.Data);
            // Keeps whichever extreme has the larger magnitude, sign included: for min -5 and max
            // 3 it reports -5, and on a tie such as -4 and 4 the maximum wins.
            if (Math.Abs(mmv.MaxValue) >= Math.Abs(mmv.MinValue))
                reporter.SetValue(mmv.MaxValue);
            else
                reporter.SetValue(mmv.MinValue);
        }

        private void connect()
        {
            reporter = singleValueContent.Add(
                inChannel.ID,
                inChannel.Name,
                inChannel.Config.Ordinate.Range,
                inChannel.Enabled, 
                inChannel.Config.Ordinate.Quantity);
        }

        private void disconnect()
        {
            singleValueContent.Remove(reporter);
        }

        private void initialize()
        {
            if (inChannel == null)
                return;
            reporter.UpdateChannelSetup(
                inChannel.Name,
                inChannel.Config.Ordinate.Range,
                inChannel.Enabled,
                inChannel.Config.Ordinate.Quantity
                );
        }
    }
}
