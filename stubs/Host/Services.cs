// Stand-in for the host's services that the module imports: licence, session, documentation templates, progress, sensors, player, the remote API contracts and the processing network.
using System;

namespace NorleZo.Recorder
{
    public interface ILicenseQuery
    {
        bool IsLicensed(int productCode);
        void Validate(int productCode);
    }

    public static class ProductCode
    {
        public const int ASM_00_BasicFramework = 5000;
        public const int ASM_01_BasicAnalysis = 5001;
        public const int ASM_04_DataAquisition = 5004;
        public const int ASM_05_AutomationAPI = 5005;
        public const int ASM_14_RecorderConfigurationEditing = 5014;
    }
}

namespace NorleZo.Recorder.UI
{
    public interface ISessionEnvironment
    {
        /// <summary>The folder of the program's shared data.</summary>
        string ProgramData { get; }
    }

    public interface ITemplateDocumentationService
    {
        void Open();
        void OpenFromDocumentationItem(Documentation.Items.DocumentationItem item);
    }

    public interface IDocumentationService
    {
    }
}

namespace NorleZo.Documentation.Items
{
    /// <summary>A documentation entry about an entity; a clone is a deep copy.</summary>
    public class DocumentationItem : ICloneable
    {
        public string Name { get; set; }
        public DocumentationEntity RootEntity { get; set; } = new DocumentationEntity();

        public object Clone()
        {
            return new DocumentationItem { Name = this.Name, RootEntity = new DocumentationEntity { Name = this.RootEntity.Name } };
        }
    }

    public class DocumentationEntity
    {
        public string Name { get; set; }
    }
}

namespace NorleZo.UPS.Apps.Tools.ProgressPresentation
{
    public interface IProgressCreator
    {
        ApplicationFramework.Commands.IProgressReporting Create(string ownerId, string title);
    }
}

namespace NorleZo.MeasuringSetup.Sensors
{
    public class SensorLibraryService
    {
    }

    public interface ISensorLibraryClient
    {
        void OnAssign(SensorLibraryService sensorLibraryService);
        void OnWithdraw();
    }
}

namespace NorleZo.AudioPlayer
{
    /// <summary>What a player hands to the client whose audio it plays.</summary>
    public class PlayerClientServices
    {
    }

    public interface IAudioSource
    {
    }

    public interface IPlayerClient
    {
        string PlayerClientName { get; }
        void OnWithdraw();
    }

    public interface IOnlinePlayerClient : IPlayerClient
    {
        IAudioSource GetAudioSource();
        void OnAssign(PlayerClientServices services);
    }
}

namespace NorleZo.API.Remote
{
    public interface IVariableDefinition
    {
    }
}

namespace NorleZo.API.Remote.Recorder
{
    public interface IControl
    {
    }

    public interface ITrigger
    {
    }

    public interface IConfiguration
    {
    }

    public class FrontendDescriptor
    {
        public string DeviceType { get; set; }
        public string Name { get; set; }
    }

    public enum RecordingState
    {
        Available,
        WaitingForTrigger,
        Recording,
        InUse,
    }

    public enum SlopeType
    {
        Rising,
        Falling,
    }

    public enum TriggerCombination
    {
        And,
        Or,
    }
}

namespace NorleZo.UPS
{
    /// <summary>A processing network, known by its name.</summary>
    public class Network
    {
        public Network(string name)
        {
            this.Name = name;
        }

        public string Name { get; }
    }

    public interface IUpsNetworkProvider
    {
        object Network { get; }
        event EventHandler NetworkChanged;
    }
}
