// Stand-in for the host's property-page framework: pages, their exports, the mediators that pick what a selection shows, and the settings-page contracts.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using NorleZo.Globalization;

namespace NorleZo.PropertyPages
{
    public interface IPropertyPage
    {
        string Title { get; }
        FrameworkElement FrameworkElement { get; }
        OnlineHelpTopic HelpTopic { get; }
        object SelectedObject { get; set; }
        bool IsCollapsed { get; set; }
    }

    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ExportPropertyPageAttribute : ExportAttribute
    {
        public ExportPropertyPageAttribute(Type selectedType) : base(typeof(IPropertyPage))
        {
            this.SelectedType = selectedType;
        }

        public Type SelectedType { get; }
        public int StackOrder { get; set; }
    }

    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ExportCompositionMediatorAttribute : ExportAttribute
    {
        public ExportCompositionMediatorAttribute(Type compositionType) : base(typeof(ICompositionMediator))
        {
            this.CompositionType = compositionType;
        }

        public Type CompositionType { get; }
    }

    /// <summary>Where the host places a property page.</summary>
    [Flags]
    public enum PropertyPageGroups
    {
        None = 0,
        Context = 1,
        Selection = 2,
        Document = 4,
        ChartPresentation = 8,
        ChartPresentationTemplate = 16,
        TextPresentation = 32,
        TextAnalysisChain = 64,
    }

    public interface ICompositionMediator
    {
        event EventHandler Invalidated;
        IEnumerable<object> FindSubObjects(object composition);
        PropertyPageGroups GetGroup(object subObject);
        void Reset();
    }

    /// <summary>
    /// Tells the host which objects to show for a composition and in which group. Invalidate asks the host
    /// to ask again; Reset drops what the last enumeration held.
    /// </summary>
    public abstract class CompositionMediator<T> : ICompositionMediator
    {
        public event EventHandler Invalidated;

        public abstract IEnumerable<object> FindSubObjects(T composition);

        public virtual PropertyPageGroups GetGroup(object subObject)
        {
            return PropertyPageGroups.Context;
        }

        public void Reset()
        {
            this.OnReset();
        }

        IEnumerable<object> ICompositionMediator.FindSubObjects(object composition)
        {
            return this.FindSubObjects((T)composition);
        }

        protected void Invalidate()
        {
            this.Invalidated?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnReset()
        {
        }
    }
}

namespace NorleZo.Settings
{
    public static class SettingsCategoryNames
    {
        public const string Common = "Common";
    }

    public static class SettingsGroupNames
    {
        public const string Recorder = "Recorder";
    }

    /// <summary>One settings page: its name, where it is listed, its settings and their editor.</summary>
    public class SettingsInfo
    {
        public SettingsInfo(string name, string category, string group, object settings, object settingsUi, Globalization.OnlineHelpTopic helpTopic)
        {
            this.Name = name;
            this.Category = category;
            this.Group = group;
            this.Settings = settings;
            this.SettingsUi = settingsUi;
            this.HelpTopic = helpTopic;
        }

        public string Name { get; }
        public string Category { get; }
        public string Group { get; }
        public object Settings { get; }
        public object SettingsUi { get; }
        public Globalization.OnlineHelpTopic HelpTopic { get; }
    }

    public interface ISettingsProvider
    {
        IEnumerable<SettingsInfo> Settings { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ExportSettingsProviderAttribute : ExportAttribute
    {
        public ExportSettingsProviderAttribute() : base(typeof(ISettingsProvider))
        {
        }
    }
}
