/*
 * Holds the excitation player's network for the UPS network provider contract under its own source
 * metadata, and raises NetworkChanged each time SetXPlayer replaces that network.
 */
using NorleZo.UPS;
using System;
using System.ComponentModel.Composition;

namespace NorleZo.ArtemiSuite.Recorder
{
    [Export(typeof(RecorderExcitationPlayerUpsProvider))]
    [Export(typeof(IUpsNetworkProvider))]
    [ExportMetadata("Source", "Recorder Play And Record")]
    public class RecorderExcitationPlayerUpsProvider : IUpsNetworkProvider
    {
        public void SetXPlayer(Network network)
        {
            Network = network;
            NetworkChanged?.Invoke(this, EventArgs.Empty);
        }

        public object Network { get; private set; }
        public event EventHandler NetworkChanged;
    }
}
