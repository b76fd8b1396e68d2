/*
 * Lets remote clients save and load the recorder's configuration through the WCF IConfiguration
 * contract. A single service instance handles every call and holds the recorder passed in at
 * construction. Each method hands the file path to RecorderSerialization: Save writes the archive,
 * and each Load method restores the part chosen by its RecorderArchiveFlags value. Exception
 * details go back to the client in faults, so a failed load or save is reported to the caller.
 */
using NorleZo.API.Remote.Recorder;
using System;
using System.Linq;
using System.ServiceModel;

namespace NorleZo.ArtemiSuite.Recorder
{
    [ServiceBehavior(
        InstanceContextMode = InstanceContextMode.Single,
        IncludeExceptionDetailInFaults = true)]
    public class ConfigurationRemoteService : IConfiguration
    {
        private readonly NorleZo.Recorder.Recorder recorder;

        public ConfigurationRemoteService(NorleZo.Recorder.Recorder recorder)
        {
            this.recorder = recorder;
        }


        public void Save(string filePath)
        {
            NorleZo.Recorder.UI.RecorderSerialization.Serialize(recorder, null, filePath);
        }

        public void LoadAll(string filePath)
        {
            // All restores the whole archive. The Load methods below each pass a single flag
            // instead, so only that part of the file is applied to the recorder.
            NorleZo.Recorder.UI.RecorderSerialization.Deserialize(recorder, null, filePath, NorleZo.Recorder.UI.RecorderSerialization.RecorderArchiveFlags.All);
        }

        public void LoadFrontendAndSensors(string filePath)
        {
            NorleZo.Recorder.UI.RecorderSerialization.Deserialize(recorder, null, filePath, NorleZo.Recorder.UI.RecorderSerialization.RecorderArchiveFlags.DeviceRegistry);
        }

        public void LoadTrigger(string filePath)
        {
            NorleZo.Recorder.UI.RecorderSerialization.Deserialize(recorder, null, filePath, NorleZo.Recorder.UI.RecorderSerialization.RecorderArchiveFlags.Trigger);
        }

        public void LoadFlowControl(string filePath)
        {
            NorleZo.Recorder.UI.RecorderSerialization.Deserialize(recorder, null, filePath, NorleZo.Recorder.UI.RecorderSerialization.RecorderArchiveFlags.FlowControl);
        }

        public void LoadTaskList(string filePath)
        {
            NorleZo.Recorder.UI.RecorderSerialization.Deserialize(recorder, null, filePath, NorleZo.Recorder.UI.RecorderSerialization.RecorderArchiveFlags.TaskList);
        }

        public void LoadExcitation(string filePath)
        {
            NorleZo.Recorder.UI.RecorderSerialization.Deserialize(recorder, null, filePath, NorleZo.Recorder.UI.RecorderSerialization.RecorderArchiveFlags.Excitation);
        }
    }
}
