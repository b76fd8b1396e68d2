/*
 * Connects single-value display sinks to two kinds of channel. Each binder is exported for
 * SingleValueBindingAgent together with one channel type, and for every source it creates a
 * processor writing into the agent's Content plus the matching data connector node. Single double
 * channels get SingleToTextContentProcessor, and sampled channels get
 * SampledToTextContentProcessor. SingleToTextContentProcessor follows the same lifecycle as the
 * sampled version: it registers a reporter on connect, refreshes its setup on enable, disable,
 * rename and new stream, and removes it on disconnect.
 */
using NorleZo.DataBinding;
using NorleZo.Presentation.DataBinding;
using NorleZo.Recorder.UI.Presentation.Contents;
using NorleZo.Recorder.UI.ViewModels;
using NorleZo.UPS;
using NorleZo.UPS.TransportLayer;

namespace NorleZo.ArtemiSuite.Recorder.Binder
{
    [ExportBinder(typeof(SingleValueBindingAgent), typeof(ISingleDoubleChannel), typeof(SingleToSvContentBinder))]
    internal class SingleToSvContentBinder : NorleZo.DataBinding.Binders.UPSMultiChannelBinder<SingleValueBindingAgent>
    {
        protected override IProcessor CreateProcessor(SingleValueBindingAgent sink, string sourceIdentifier)
        {
            // The sourceIdentifier is not used; each call builds a new processor, and all of them
            // write into the same shared content.
            return new SingleToTextContentProcessor(sink.Content);
        }

        protected override IDataConnectorNode CreateConnectorNode()
        {
            return new SingleDoubleDataConnectorNode();
        }
    }

    [ExportBinder(typeof(SingleValueBindingAgent), typeof(ISampledChannel), typeof(SampledToSvContentBinder))]
    internal class SampledToSvContentBinder : NorleZo.DataBinding.Binders.UPSMultiChannelBinder<SingleValueBindingAgent>
    {
        protected override IProcessor CreateProcessor(SingleValueBindingAgent sink, string sourceIdentifier)
        {
            return new SampledToTextContentProcessor(sink.Content);
        }

        protected override IDataConnectorNode CreateConnectorNode()
        {
            return new SampledDataConnectorNode();
        }
    }


    public class SingleToTextContentProcessor : DataConnectorProcessorBase<ISingleDoubleChannel>
    {
        private readonly SingleValueContent singleValueContent;
        private SingleValueReporter reporter;

        public SingleToTextContentProcessor(SingleValueContent singleValueContent)
        {
            this.singleValueContent = singleValueContent;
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
            // Each packet carries a single double, which is narrowed to float here, so large or
            // finely resolved values can lose precision.
            reporter.SetValue((float)inChannel.Packet.Data);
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
            // Drops this channel's entry from the shared content; the reporter field still holds
            // its old reference afterwards.
            singleValueContent.Remove(reporter);
        }

        private void initialize()
        {
            // Returns quietly when no channel is attached, so setup changes that arrive before a
            // connection do nothing.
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
