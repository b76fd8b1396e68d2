// Stand-in for the recorder library's archive: the recorder's settings in an XML file, one section per archive flag
// that the stand-in recorder holds state for: Trigger, Filename, Excitation, Frontend (also read under DeviceRegistry)
// and OnlineMonitor. TaskList, FlowControl, Autodeactivation and AudioDevice have no section.
using System;
using System.Linq;
using System.Xml.Linq;
using NorleZo.Frontends.Source;
using NorleZo.Recorder.FlowControl.Core;
using NorleZo.Recorder.OnlineAnalysis;

namespace NorleZo.Recorder.UI
{
    public static class RecorderSerialization
    {
        [Flags]
        public enum RecorderArchiveFlags
        {
            DeviceRegistry = 1,
            Trigger = 2,
            FlowControl = 4,
            TaskList = 8,
            Excitation = 16,
            Frontend = 32,
            Autodeactivation = 64,
            OnlineMonitor = 128,
            AudioDevice = 256,
            Filename = 512,
            All = 1023,
        }

        /// <summary>Writes every section the recorder has data for. The flow-item store may be null.</summary>
        public static void Serialize(Recorder recorder, FlowItemProviderStore store, string path)
        {
            MultiTrigger mt = recorder.MultiTrigger;
            FilenameGeneration fg = recorder.FilenameGeneration;
            FrontendInfo frontend = recorder.FrontendService.GetCurrentFrontend()?.Info;
            var root = new XElement("Recorder",
                new XElement(RecorderArchiveFlags.Trigger.ToString(),
                    new XAttribute("StartAlgebra", mt.StartTriggerAlgebra),
                    new XAttribute("StopAlgebra", mt.StopTriggerAlgebra),
                    new XAttribute("Pretrigger", mt.Pretrigger),
                    new XAttribute("PostTrigger", mt.PostTrigger),
                    mt.StartTriggers.Select(t => toXml("Start", t.TriggerCondition)),
                    mt.StopTriggers.Select(t => toXml("Stop", t.TriggerCondition))),
                new XElement(RecorderArchiveFlags.Filename.ToString(),
                    new XAttribute("BaseDirectory", fg.BaseDirectory ?? string.Empty),
                    new XAttribute("Pattern", fg.FilenamePattern ?? string.Empty),
                    new XAttribute("AllowOverwrite", fg.AllowOverwrite),
                    new XAttribute("UsePatternGeneration", fg.UsePatternGeneration)),
                new XElement(RecorderArchiveFlags.Excitation.ToString(),
                    new XAttribute("Playing", recorder.ExcitationPlayer.Controller.IsPlaying)),
                frontend == null ? null : new XElement(RecorderArchiveFlags.Frontend.ToString(),
                    new XAttribute("Device", frontend.Device),
                    new XAttribute("FriendlyName", frontend.FriendlyName)),
                new XElement(RecorderArchiveFlags.OnlineMonitor.ToString(),
                    recorder.OnlineAnalysis.Select(a => new XElement("Analysis", new XAttribute("Name", a.Name ?? string.Empty)))));
            new XDocument(root).Save(path);
        }

        /// <summary>Reads back only the sections that the flags name.</summary>
        public static void Deserialize(Recorder recorder, FlowItemProviderStore store, string path, RecorderArchiveFlags flags)
        {
            XElement root = XDocument.Load(path).Root;
            XElement trigger = root.Element(RecorderArchiveFlags.Trigger.ToString());
            if (flags.HasFlag(RecorderArchiveFlags.Trigger) && trigger != null)
            {
                MultiTrigger mt = recorder.MultiTrigger;
                mt.StartTriggers.Clear();
                mt.StopTriggers.Clear();
                mt.StartTriggerAlgebra = (OperationType)Enum.Parse(typeof(OperationType), (string)trigger.Attribute("StartAlgebra"));
                mt.StopTriggerAlgebra = (OperationType)Enum.Parse(typeof(OperationType), (string)trigger.Attribute("StopAlgebra"));
                mt.Pretrigger = (double)trigger.Attribute("Pretrigger");
                mt.PostTrigger = (double)trigger.Attribute("PostTrigger");
                foreach (XElement e in trigger.Elements("Start"))
                    fromXml(e, mt.AddStartTrigger((StartTriggerMode)Enum.Parse(typeof(StartTriggerMode), (string)e.Attribute("Mode"))).TriggerCondition);
                foreach (XElement e in trigger.Elements("Stop"))
                    fromXml(e, mt.AddStopTrigger((StopTriggerMode)Enum.Parse(typeof(StopTriggerMode), (string)e.Attribute("Mode"))).TriggerCondition);
            }

            XElement filename = root.Element(RecorderArchiveFlags.Filename.ToString());
            if (flags.HasFlag(RecorderArchiveFlags.Filename) && filename != null)
            {
                FilenameGeneration fg = recorder.FilenameGeneration;
                fg.BaseDirectory = (string)filename.Attribute("BaseDirectory");
                fg.FilenamePattern = (string)filename.Attribute("Pattern");
                fg.AllowOverwrite = (bool)filename.Attribute("AllowOverwrite");
                fg.UsePatternGeneration = (bool)filename.Attribute("UsePatternGeneration");
            }

            XElement excitation = root.Element(RecorderArchiveFlags.Excitation.ToString());
            if (flags.HasFlag(RecorderArchiveFlags.Excitation) && excitation != null)
            {
                PlayerController controller = recorder.ExcitationPlayer.Controller;
                if ((bool)excitation.Attribute("Playing"))
                    controller.Play();
                else
                    controller.Stop();
            }

            // The saved frontend is connected only when a device of that type and name is plugged in.
            XElement frontend = root.Element(RecorderArchiveFlags.Frontend.ToString());
            if ((flags & (RecorderArchiveFlags.Frontend | RecorderArchiveFlags.DeviceRegistry)) != 0 && frontend != null)
            {
                FrontendInfo saved = recorder.FrontendService.EnumerateAvailableFrontends(true)
                    .FirstOrDefault(f => f.Device == (string)frontend.Attribute("Device") && f.FriendlyName == (string)frontend.Attribute("FriendlyName"));
                if (saved != null)
                    recorder.FrontendService.TryCreateFrontend(saved);
            }

            XElement onlineMonitor = root.Element(RecorderArchiveFlags.OnlineMonitor.ToString());
            if (flags.HasFlag(RecorderArchiveFlags.OnlineMonitor) && onlineMonitor != null)
            {
                recorder.OnlineAnalysis.Clear();
                recorder.OnlineAnalysis.AddRange(onlineMonitor.Elements("Analysis").Select(e => new OnlineAnalysisDescriptor { Name = (string)e.Attribute("Name") }));
            }
        }

        private static XElement toXml(string name, TriggerCondition condition)
        {
            var e = new XElement(name, new XAttribute("Mode", condition.GetType().Name.Replace("Condition", string.Empty)));
            switch (condition)
            {
                case SignalTriggerCondition s:
                    e.Add(new XAttribute("Slope", s.Slope), new XAttribute("Source", s.SourceChannel ?? string.Empty), new XAttribute("Threshold", s.Threshold));
                    break;
                case TimeTriggerCondition t:
                    e.Add(new XAttribute("TimeOfDay", t.TimeOfDay));
                    break;
                case LocationTriggerCondition l:
                    e.Add(new XAttribute("Latitude", l.Latitude), new XAttribute("Longitude", l.Longitude), new XAttribute("MinDistance", l.MinDistance));
                    break;
                case DurationTriggerCondition d:
                    e.Add(new XAttribute("Duration", d.Duration));
                    break;
            }
            return e;
        }

        private static void fromXml(XElement e, TriggerCondition condition)
        {
            switch (condition)
            {
                case SignalTriggerCondition s:
                    s.Slope = (SlopeType)Enum.Parse(typeof(SlopeType), (string)e.Attribute("Slope"));
                    s.SourceChannel = (string)e.Attribute("Source");
                    s.Threshold = (double)e.Attribute("Threshold");
                    break;
                case TimeTriggerCondition t:
                    t.TimeOfDay = (TimeSpan)e.Attribute("TimeOfDay");
                    break;
                case LocationTriggerCondition l:
                    l.Latitude = (double)e.Attribute("Latitude");
                    l.Longitude = (double)e.Attribute("Longitude");
                    l.MinDistance = (double)e.Attribute("MinDistance");
                    break;
                case DurationTriggerCondition d:
                    d.Duration = (double)e.Attribute("Duration");
                    break;
            }
        }
    }
}
