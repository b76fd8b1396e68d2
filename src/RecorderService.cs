/*
 * Exported to MEF as both the recorder service and a UPS network provider, it builds a single
 * Recorder lazily on first access. Licence switches are written to the recorder's static LicConfig
 * before construction, imported extensions are enabled, and the excitation player's network is
 * handed to the sibling provider. Network stays null until that first access, which then raises
 * NetworkChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorleZo.API.Remote.Recorder;
using NorleZo.Recorder;
using NorleZo.UGS;
using System.ComponentModel.Composition;
using NorleZo.UPS;
using NorleZo.Documentation;
using NorleZo.Variables;
using NorleZo.Settings;
using NorleZo.Globalization;
using NorleZo.UI.Framework.Infrastructure;
using System.Windows;
using NorleZo.ApplicationFramework.Commands;
using System.ServiceModel;
using NorleZo.ArtemiSuite.Commands;
using UI = NorleZo.Recorder.UI;
using NorleZo.Recorder.UI.ViewModels;
using System.Reactive.Disposables;
using System.Diagnostics.CodeAnalysis;


namespace NorleZo.ArtemiSuite.Recorder
{
    [Export(typeof(IRecorderService))]
    [Export(typeof(IUpsNetworkProvider))]
    [ExportMetadata("Source", "Recorder")]
    public class RecorderService : IRecorderService, IUpsNetworkProvider, IDisposable
    {
        #region ■ fields

        [Import]
        private ILicenseQuery licenseQuery;

        [Import]
        private RecorderExcitationPlayerUpsProvider excitationPlayerNetwork;

        [ImportMany]
        private IEnumerable<IRecorderExtension> extensions;

        private readonly Lazy<NorleZo.Recorder.Recorder> lazyRecorder;

        #endregion


        #region ■ constructors

        public RecorderService()
        {
            // Lazy in its default thread-safe mode runs createRecorder at most once, even when
            // several callers reach it at the same time.
            lazyRecorder = new Lazy<NorleZo.Recorder.Recorder>(createRecorder);
        }

        private NorleZo.Recorder.Recorder createRecorder()
        {

            // Without an imported licence query, each switch falls back to false.
            NorleZo.Recorder.Recorder.LicConfig.DecoderEnabled = licenseQuery?.IsLicensed(5024) ?? false;

            // Either of two licences enables DataRec4, and the non-short-circuit | queries both of
            // them.
            NorleZo.Recorder.Recorder.LicConfig.DataRec4Enabled = 
				(licenseQuery?.IsLicensed(5028) ?? false) 
				| (licenseQuery?.IsLicensed(8533) ?? false);

            NorleZo.Recorder.Recorder.LicConfig.IsSoundPowerEnabled = licenseQuery?.IsLicensed(5017) ?? false;

            var recorder = new NorleZo.Recorder.Recorder();

            if (extensions != null && extensions.Any())
            {
                recorder.Extensions.EnableExtensions(extensions);
            }

            // This relies on the excitationPlayerNetwork import being set, and that provider's
            // NetworkChanged fires while the recorder is still being created.
            excitationPlayerNetwork.SetXPlayer(recorder.ExcitationPlayer.Network);

            return recorder;
        }


        #endregion


        NorleZo.Recorder.Recorder IRecorderService.Recorder
        {
            get
            {
                if (lazyRecorder.IsValueCreated)
                    return lazyRecorder.Value;

                // The network exists only from here on, so a consumer that read a null network
                // before learns of it now.
                var recorder = lazyRecorder.Value;
                onNetworkChanged();
                return recorder;
            }
        }
        bool IRecorderService.IsRecorderCreated => lazyRecorder.IsValueCreated;

        public object Network
        {
            // Reading Network never forces creation; it returns null until some caller has used
            // Recorder.
            get => lazyRecorder.IsValueCreated ? lazyRecorder.Value.RecorderUpsApp.Network : null;
        }

        public event EventHandler NetworkChanged;

        protected void onNetworkChanged()
        {
            NetworkChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            // Disposal touches only a recorder that was already created, so disposing an unused
            // service builds nothing.
            if (lazyRecorder.IsValueCreated)
            {
                lazyRecorder.Value.Dispose();
            }
        }
    }
}
