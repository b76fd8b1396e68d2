// Stand-in for the recorder library's flow control: the steps run after a recording, their inputs and their providers.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Media.Imaging;

namespace NorleZo.Recorder.FlowControl.Core
{
    /// <summary>One step of the flow run after a recording.</summary>
    public abstract class FlowItem
    {
        public abstract string SerializationId { get; }

        public abstract BitmapImage Image { get; }

        public void Run(CancellationToken cancel)
        {
            this.onRun(cancel);
        }

        public FlowItem Clone()
        {
            return this.onCloneInstanceAndSpecificState();
        }

        public void ResetState()
        {
            this.onResetState();
        }

        protected abstract FlowItem onCloneInstanceAndSpecificState();

        protected abstract void onRun(CancellationToken cancel);

        protected virtual void onResetState()
        {
        }
    }

    public interface IFlowItemProvider
    {
        string SerializationId { get; }
        string Label { get; }
        IEnumerable<Func<FlowItem>> ItemFactories();
    }

    /// <summary>The providers whose items a flow may hold.</summary>
    public class FlowItemProviderStore
    {
        public FlowItemProviderStore(IEnumerable<IFlowItemProvider> providers)
        {
            this.Providers = providers == null ? new List<IFlowItemProvider>() : new List<IFlowItemProvider>(providers);
        }

        public IReadOnlyList<IFlowItemProvider> Providers { get; }
    }

    /// <summary>The variables that a flow item's inputs may use.</summary>
    public class VariablesStore
    {
    }

    public class Input<T>
    {
        public Input(T value)
        {
            this.Value = value;
        }

        public T Value { get; set; }
    }

    public class InputBool : Input<bool>
    {
        public InputBool(bool value) : base(value)
        {
        }
    }

    public class InputString : Input<string>
    {
        public InputString() : base(string.Empty)
        {
        }
    }

    public class InputDirectoryName : Input<string>
    {
        public InputDirectoryName() : base(string.Empty)
        {
        }
    }

    public class InputFileName : Input<string>
    {
        public InputFileName(string value, string filter) : base(value)
        {
            this.Filter = filter;
        }

        public string Filter { get; }
    }
}

namespace NorleZo.Recorder.FlowControl.UI.View
{
    /// <summary>The view that edits a flow item's inputs.</summary>
    public class FlowItemConfigView : System.Windows.Controls.UserControl
    {
        public Core.VariablesStore VariablesStore { get; set; }

        public Core.FlowItem Item
        {
            get { return this.DataContext as Core.FlowItem; }
            set { this.DataContext = value; }
        }
    }
}
