// Stand-in for the host's static resources: the file types it knows, its icons (blank placeholders), the display-name attribute and the help topics.
using System.Windows.Media.Imaging;

namespace NorleZo.StaticResources
{
    public class FileType
    {
        public FileType(string description, string extension)
        {
            this.Description = description;
            this.Extension = extension;
        }

        public string Description { get; }
        public string Extension { get; }
        public string StarredExtension => "*" + this.Extension;
        public string FilterText => this.Description + " (" + this.StarredExtension + ")";
        public string Filter => this.FilterText + "|" + this.StarredExtension;
    }

    public static class FileTypes
    {
        public static readonly FileType AsRecorderConfiguration = new FileType("Recorder Configuration", ".rcfg");
        public static readonly FileType AsRecorderOnlineMonitorSettings = new FileType("Online Monitor Settings", ".rmon");
        public static readonly FileType RecorderTaskList = new FileType("Recorder Task List", ".rtask");
        public static readonly FileType AutomationProject = new FileType("Automation Project", ".apro");
        public static readonly FileType PoolProject = new FileType("Pool Project", ".ppro");
        public static readonly FileType ProcessingSpecification = new FileType("Processing Specification", ".pspec");
    }
}

namespace NorleZo.StaticResources.UI
{
    /// <summary>The icons; each is a blank placeholder.</summary>
    public static class ImageSources
    {
        public static BitmapImage AutomationProject_16 => new BitmapImage();
        public static BitmapImage CalculationProject_16 => new BitmapImage();
        public static BitmapImage HeadRecorderConfig_16 => new BitmapImage();
        public static BitmapImage HeadRecorderConfig_48 => new BitmapImage();
        public static BitmapImage HeadRecorderMonitoring_16 => new BitmapImage();
        public static BitmapImage HeadRecorderMonitoring_48 => new BitmapImage();
        public static BitmapImage HeadRecorder_16 => new BitmapImage();
        public static BitmapImage HeadRecorder_48 => new BitmapImage();
        public static BitmapImage PoolProject_16 => new BitmapImage();
        public static BitmapImage RecorderBargraph_16 => new BitmapImage();
    }
}

namespace NorleZo.Globalization
{
    /// <summary>Names a member after a string of a resource class.</summary>
    [System.AttributeUsage(System.AttributeTargets.All)]
    public class DisplayNameResourceAttribute : System.ComponentModel.DisplayNameAttribute
    {
        public DisplayNameResourceAttribute(string resourceName, System.Type resourceType)
        {
            this.ResourceName = resourceName;
            this.ResourceType = resourceType;
        }

        public string ResourceName { get; }
        public System.Type ResourceType { get; }

        public override string DisplayName =>
            new System.Resources.ResourceManager(this.ResourceType).GetString(this.ResourceName) ?? this.ResourceName;
    }

    public enum OnlineHelpTopic
    {
        AnalysisTrigger,
        AudioAnalysis,
        CaseViewModel,
        FlowControl_Reference_Property_ImageContentPropertyPage,
        InGenPropertyPageAnalogSensor,
        InGenPropertyPageBinaryEventChannels,
        InGenPropertyPageCanEventChannels,
        InGenPropertyPageFlexEventChannels,
        InGenPropertyPageFlowItems,
        InGenPropertyPageOnlineAnalysis,
        InGenPropertyPageRecorderProps,
        InGenPropertyPageSingleMPoint,
        InGenPropertyPageTaskList,
        RecorderSettings,
    }

    public static class OnlineHelpAddressing
    {
        public static OnlineHelpTopic AnalysisTrigger => OnlineHelpTopic.AnalysisTrigger;
        public static OnlineHelpTopic AudioAnalysis => OnlineHelpTopic.AudioAnalysis;
        public static OnlineHelpTopic CaseViewModel => OnlineHelpTopic.CaseViewModel;
    }
}
