// Stand-in for the host's data binding: channels of the processing network, binders and the processors they connect, and the min/max helper.
using System;
using System.ComponentModel.Composition;

namespace NorleZo.UPS
{
    public class ValueRange
    {
        public ValueRange(double minimum, double maximum)
        {
            this.Minimum = minimum;
            this.Maximum = maximum;
        }

        public double Minimum { get; }
        public double Maximum { get; }
    }

    /// <summary>A physical quantity and its unit.</summary>
    public class Quantity
    {
        public Quantity(string name, string unit)
        {
            this.Name = name;
            this.Unit = unit;
        }

        public string Name { get; }
        public string Unit { get; }
    }

    public class Ordinate
    {
        public ValueRange Range { get; set; }
        public Quantity Quantity { get; set; }
    }

    public class ChannelConfig
    {
        public Ordinate Ordinate { get; } = new Ordinate();
    }

    public class Packet<TData>
    {
        public Packet(TData data)
        {
            this.Data = data;
        }

        public TData Data { get; }
    }

    public interface IChannel
    {
        string ID { get; }
        string Name { get; set; }
        bool Enabled { get; }
        ChannelConfig Config { get; }
    }

    /// <summary>A channel of sampled blocks; Packet is the current block.</summary>
    public interface ISampledChannel : IChannel
    {
        Packet<float[]> Packet { get; }
    }

    /// <summary>A channel of single values; Packet is the current value.</summary>
    public interface ISingleDoubleChannel : IChannel
    {
        Packet<double> Packet { get; }
    }

    public class SampledStreamConfig
    {
    }

    public class SingleValueStreamConfig
    {
    }

    public static class ChannelIdExtensions
    {
        /// <summary>The id of the channel that a derived channel comes from: the part before the first '/'.</summary>
        public static string GetRootChannelID(this string channelId)
        {
            int slash = channelId.IndexOf('/');
            return slash < 0 ? channelId : channelId.Substring(0, slash);
        }
    }
}

namespace NorleZo.Accelerators
{
    public struct MinMaxValueIndex<T>
    {
        public MinMaxValueIndex(T minValue, int minIndex, T maxValue, int maxIndex)
        {
            this.MinValue = minValue;
            this.MinIndex = minIndex;
            this.MaxValue = maxValue;
            this.MaxIndex = maxIndex;
        }

        public T MinValue { get; }
        public int MinIndex { get; }
        public T MaxValue { get; }
        public int MaxIndex { get; }
    }

    public static class Vectorized
    {
        /// <summary>The minimum and the maximum of a block and their first indexes.</summary>
        public static MinMaxValueIndex<float> MinMaxIndex(float[] data)
        {
            int min = 0, max = 0;
            for (int i = 1; i < data.Length; i++)
            {
                if (data[i] < data[min])
                    min = i;
                if (data[i] > data[max])
                    max = i;
            }
            return new MinMaxValueIndex<float>(data[min], min, data[max], max);
        }
    }
}

namespace NorleZo.DataBinding
{
    public interface IProcessor
    {
    }

    public interface IDataConnectorNode
    {
    }

    public class BindingManager
    {
    }

    [Export]
    public class BindingManagerFactory
    {
        public BindingManager Create()
        {
            return new BindingManager();
        }
    }

    /// <summary>Exports a binder that feeds channels of one type into a sink of another.</summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ExportBinderAttribute : ExportAttribute
    {
        public ExportBinderAttribute(Type sinkType, Type channelType, Type binderType) : base(typeof(IBinder))
        {
            this.SinkType = sinkType;
            this.ChannelType = channelType;
            this.BinderType = binderType;
        }

        public Type SinkType { get; }
        public Type ChannelType { get; }
        public Type BinderType { get; }
    }

    public interface IBinder
    {
    }
}

namespace NorleZo.DataBinding.Binders
{
    /// <summary>Binds each channel of a network to a sink through a processor of its own.</summary>
    public abstract class UPSMultiChannelBinder<TSink> : IBinder
    {
        public IProcessor Bind(TSink sink, string sourceIdentifier)
        {
            return this.CreateProcessor(sink, sourceIdentifier);
        }

        protected abstract IProcessor CreateProcessor(TSink sink, string sourceIdentifier);

        protected abstract IDataConnectorNode CreateConnectorNode();
    }
}

namespace NorleZo.UPS.TransportLayer
{
    public class SampledDataConnectorNode : DataBinding.IDataConnectorNode
    {
    }

    public class SingleDoubleDataConnectorNode : DataBinding.IDataConnectorNode
    {
    }
}

namespace NorleZo.Presentation.DataBinding
{
    /// <summary>The sink that a readout's binders feed.</summary>
    public class SingleValueBindingAgent
    {
        public SingleValueBindingAgent(Recorder.UI.Presentation.Contents.SingleValueContent content)
        {
            this.Content = content;
        }

        public Recorder.UI.Presentation.Contents.SingleValueContent Content { get; }
    }

    /// <summary>
    /// Connects one channel to a processor: the data-binding side calls the public entry points, which
    /// keep the channel in inChannel and hand on to the on* methods.
    /// </summary>
    public abstract class DataConnectorProcessorBase<TChannel> : NorleZo.DataBinding.IProcessor where TChannel : class, UPS.IChannel
    {
        protected TChannel inChannel;

        public void Connect(TChannel channel)
        {
            this.inChannel = channel;
            this.onConnected();
        }

        public void Process()
        {
            this.onProcess();
        }

        public void Rename(string name)
        {
            this.onNewName(name);
        }

        public void Enable()
        {
            this.onEnable();
        }

        public void Disable()
        {
            this.onDisable();
        }

        public void NewStream()
        {
            this.onNewStream();
        }

        public void Disconnect()
        {
            this.onDisconnecting();
            this.inChannel = null;
        }

        protected virtual void onConnected()
        {
        }

        protected abstract void onProcess();

        protected virtual void onNewName(string name)
        {
            if (this.inChannel != null)
                this.inChannel.Name = name;
        }

        protected virtual void onEnable()
        {
        }

        protected virtual void onDisable()
        {
        }

        protected virtual void onNewStream()
        {
        }

        protected virtual void onDisconnecting()
        {
        }
    }
}
