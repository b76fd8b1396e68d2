/*
 * Once MEF has filled the licence import, publishes one recorder settings page, with its defaults,
 * settings UI and help topic, when data acquisition is licensed, and an empty list otherwise.
 */
using NorleZo.Globalization;
using NorleZo.Recorder;
using NorleZo.Settings;
using NorleZo.Variables;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace NorleZo.ArtemiSuite.Recorder
{
    [ExportSettingsProvider]
    public class SettingsProvider : ISettingsProvider, IPartImportsSatisfiedNotification
    {
        [Import]
        private ILicenseQuery licenseQuery;

        public IEnumerable<SettingsInfo> Settings { get; private set; }

        public void OnImportsSatisfied()
        {
            // licenseQuery is a required import, so MEF has set it before calling this method.
            if (licenseQuery.IsLicensed(ProductCode.ASM_04_DataAquisition))
            {
                this.Settings = new[] { new SettingsInfo("## Empty ##", SettingsCategoryNames.Common, SettingsGroupNames.Recorder, RecorderSettings.Default, new NorleZo.Recorder.UI.RecorderSettingsUI(), OnlineHelpTopic.RecorderSettings) };
            }
            else
            {
                this.Settings = Enumerable.Empty<SettingsInfo>();
            }
        }
    }
}
