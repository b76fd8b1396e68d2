/*
 * Lets remote clients edit the recorder's MultiTrigger over WCF: its start and stop trigger lists,
 * how the triggers in each list combine, and the pre- and post-trigger settings. All Set*Trigger
 * methods follow one pattern. A negative index throws, and an index at or past the list's count
 * appends a new trigger of the requested kind. An existing index is updated only if its condition
 * is already of that kind; otherwise the method returns false. Private helpers fill in signal and
 * location conditions, and one instance serves all clients.
 */
using NorleZo.API.Remote.Recorder;
using NorleZo.Recorder;
using System;
using System.ServiceModel;
using NorleZo.Recorder.UpsNetwork;
using NorleZo.UPS.Apps.Tools;
using System.Linq;
using SlopeType = NorleZo.API.Remote.Recorder.SlopeType;

namespace NorleZo.ArtemiSuite.Recorder
{
    /// <summary>
    /// One instance serves every client, and all of them act on the same recorder; exceptions such
    /// as the index errors below reach clients with their details.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class TriggerRemoteService : ITrigger
    {
        private readonly NorleZo.Recorder.Recorder recorder;

        public TriggerRemoteService(NorleZo.Recorder.Recorder recorder)
        {
            this.recorder = recorder;
        }

        /// <summary>
        /// A fresh channel report is taken on each call, so the source channel name is resolved
        /// against the channels sampled now; the slope is applied after the helper has configured
        /// the condition.
        /// </summary>
        private void SetSignalTriggerCondition(SignalTriggerCondition receivingCondition, SlopeType slope, string sourceChannelName, double thresholdValue)
        {
            var channelReports = recorder.MultiTrigger.SampledChannelReporter.CreateReport();
            NorleZo.Recorder.UpsNetwork.Trigger.TriggerConfigHelper.Configure(receivingCondition, channelReports, sourceChannelName, thresholdValue);

            // Rising maps to Rising, and any other slope value becomes Falling.
            if (slope == SlopeType.Rising)
            {
                receivingCondition.Slope = NorleZo.Recorder.SlopeType.Rising;
            }
            else
            {
                receivingCondition.Slope = NorleZo.Recorder.SlopeType.Falling;
            }
        }

        /// <summary>
        /// Example: with two start triggers, index 0 or 1 updates that trigger, while index 2 or 7
        /// each append a third trigger, which lands at position 2 whatever index was given.
        /// </summary>
        public bool SetStartSignalTrigger(int index, SlopeType slope, string sourceChannelName, double thresholdValue)
        {
            if (index < 0)
            {
                // A negative index is rejected by throwing rather than by returning false, and
                // clients see this as a fault.
                throw new IndexOutOfRangeException("Number must must be greater than or equal to zero.");
            }
            else if (index >= recorder.MultiTrigger.StartTriggers.Count)
            {
                StartTrigger startTrigger = recorder.MultiTrigger.AddStartTrigger(StartTriggerMode.SignalTrigger);
                SignalTriggerCondition startCondition = startTrigger.TriggerCondition as SignalTriggerCondition;
                SetSignalTriggerCondition(startCondition, slope, sourceChannelName, thresholdValue);
            }
            else
            {
                // A trigger of another kind at this index is left untouched and false is returned;
                // this class does not change the kind of an existing trigger.
                if (recorder.MultiTrigger.StartTriggers[index].TriggerCondition is SignalTriggerCondition startCondition)
                {
                    SetSignalTriggerCondition(startCondition, slope, sourceChannelName, thresholdValue);
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Mirrors SetStartSignalTrigger on the stop list, with the same indexing rules.
        /// </summary>
        public bool SetStopSignalTrigger(int index, SlopeType slope, string sourceChannelName, double thresholdValue)
        {
            if (index < 0)
            {
                throw new IndexOutOfRangeException("Number must must be greater than or equal to zero.");
            }
            else if (index >= recorder.MultiTrigger.StopTriggers.Count)
            {
                StopTrigger stopTrigger = recorder.MultiTrigger.AddStopTrigger(StopTriggerMode.SignalTrigger);
                SignalTriggerCondition stopCondition = stopTrigger.TriggerCondition as SignalTriggerCondition;
                SetSignalTriggerCondition(stopCondition, slope, sourceChannelName, thresholdValue);
            }
            else
            {
                if (recorder.MultiTrigger.StopTriggers[index].TriggerCondition is SignalTriggerCondition stopCondition)
                {
                    SetSignalTriggerCondition(stopCondition, slope, sourceChannelName, thresholdValue);
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// TimeSpan(hour, minute, second) does not bound each part, so 8, 30, 0 gives 08:30:00
        /// while 1, 90, 0 rolls over to 02:30:00.
        /// </summary>
        public bool SetStartTimeTrigger(int index, int hour, int minute, int second)
        {
            if (index < 0)
            {
                throw new IndexOutOfRangeException("Number must must be greater than or equal to zero.");
            }
            else if (index >= recorder.MultiTrigger.StartTriggers.Count)
            {
                // The new trigger is added in TimeTrigger mode and only its time of day is set.
                StartTrigger startTrigger = recorder.MultiTrigger.AddStartTrigger(StartTriggerMode.TimeTrigger);
                TimeTriggerCondition startCondition = startTrigger.TriggerCondition as TimeTriggerCondition;
                startCondition.TimeOfDay = new TimeSpan(hour, minute, second);
            }
            else
            {
                if(recorder.MultiTrigger.StartTriggers[index].TriggerCondition is TimeTriggerCondition startCondition)
                {
                    startCondition.TimeOfDay = new TimeSpan(hour, minute, second);
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        public bool SetStopTimeTrigger(int index, int hour, int minute, int second)
        {
            if (index < 0)
            {
                throw new IndexOutOfRangeException("Number must must be greater than or equal to zero.");
            }
            else if (index >= recorder.MultiTrigger.StopTriggers.Count)
            {
                StopTrigger stopTrigger = recorder.MultiTrigger.AddStopTrigger(StopTriggerMode.TimeTrigger);
                TimeTriggerCondition stopCondition = stopTrigger.TriggerCondition as TimeTriggerCondition;
                stopCondition.TimeOfDay = new TimeSpan(hour, minute, second);
            }
            else
            {
                if (recorder.MultiTrigger.StopTriggers[index].TriggerCondition is TimeTriggerCondition stopCondition)
                {
                    stopCondition.TimeOfDay = new TimeSpan(hour, minute, second);
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Parameters arrive as latitude then longitude, and the radius is stored as the
        /// condition's MinDistance.
        /// </summary>
        private void SetLocationTriggerCondition(LocationTriggerCondition receivingCondition, double latitude, double longitude, double radius)
        {
            receivingCondition.Longitude = longitude;
            receivingCondition.Latitude = latitude;
            receivingCondition.MinDistance = radius;
        }

        /// <summary>
        /// Follows the shared indexing rules; an existing start trigger is reused only if it
        /// already holds a location condition.
        /// </summary>
        public bool SetStartLocationTrigger(int index, double latitude, double longitude, double radius)
        {
            if (index < 0)
            {
                throw new IndexOutOfRangeException("Number must must be greater than or equal to zero.");
            }
            else if (index >= recorder.MultiTrigger.StartTriggers.Count)
            {
                StartTrigger startTrigger = recorder.MultiTrigger.AddStartTrigger(StartTriggerMode.LocationTrigger);
                LocationTriggerCondition startCondition = startTrigger.TriggerCondition as LocationTriggerCondition;
                SetLocationTriggerCondition(startCondition, latitude, longitude, radius);
            }
            else
            {
                if (recorder.MultiTrigger.StartTriggers[index].TriggerCondition is LocationTriggerCondition startCondition)
                {
                    SetLocationTriggerCondition(startCondition, latitude, longitude, radius);
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        public bool SetStopLocationTrigger(int index, double latitude, double longitude, double radius)
        {
            if (index < 0)
            {
                throw new IndexOutOfRangeException("Number must must be greater than or equal to zero.");
            }
            else if (index >= recorder.MultiTrigger.StopTriggers.Count)
            {
                // A location stop trigger is appended when the index is at or past
                // StopTriggers.Count, as the signal and time setters do.
                StopTrigger stopTrigger = recorder.MultiTrigger.AddStopTrigger(StopTriggerMode.LocationTrigger);
                LocationTriggerCondition stopCondition = stopTrigger.TriggerCondition as LocationTriggerCondition;
                SetLocationTriggerCondition(stopCondition, latitude, longitude, radius);
            }
            else
            {
                if (recorder.MultiTrigger.StopTriggers[index].TriggerCondition is LocationTriggerCondition stopCondition)
                {
                    SetLocationTriggerCondition(stopCondition, latitude, longitude, radius);
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Duration triggers exist only on the stop list, and the value is stored as given with no
        /// range check.
        /// </summary>
        public bool SetStopDurationTrigger(int index, double duration)
        {
            if (index < 0)
            {
                throw new IndexOutOfRangeException("Number must must be greater than or equal to zero.");
            }
            else if (index >= recorder.MultiTrigger.StopTriggers.Count)
            {
                StopTrigger stopTrigger = recorder.MultiTrigger.AddStopTrigger(StopTriggerMode.DurationTrigger);
                DurationTriggerCondition stopCondition = stopTrigger.TriggerCondition as DurationTriggerCondition;
                stopCondition.Duration = duration;
            }
            else
            {
                if (recorder.MultiTrigger.StopTriggers[index].TriggerCondition is DurationTriggerCondition stopCondition)
                {
                    // The existing duration condition keeps its place in the list, and only
                    // Duration changes.
                    stopCondition.Duration = duration;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A negative index throws, an index at or past the count returns false with nothing
        /// removed, and a valid index removes that trigger.
        /// </summary>
        public bool RemoveStartTrigger(int index)
        {
            if(index < 0)
            {
                throw new IndexOutOfRangeException("Number must must be greater than or equal to zero.");
            }
            else if (index >= 0 && index < recorder.MultiTrigger.StartTriggers.Count)
            {
                // The trigger object is fetched first and then removed by reference through
                // RemoveTrigger, which both remove methods use.
                StartTrigger startTriggerToBeDeleted = recorder.MultiTrigger.StartTriggers[index];
                recorder.MultiTrigger.RemoveTrigger(startTriggerToBeDeleted);
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Unlike RemoveStartTrigger, a negative index returns false here instead of throwing.
        /// </summary>
        public bool RemoveStopTrigger(int index)
        {
            if (index >= 0 && index < recorder.MultiTrigger.StopTriggers.Count)
            {
                StopTrigger stopTriggerToBeDeleted = recorder.MultiTrigger.StopTriggers[index];
                recorder.MultiTrigger.RemoveTrigger(stopTriggerToBeDeleted);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clients can read the count before a Set*Trigger call to learn whether a given index will
        /// update a trigger or append one.
        /// </summary>
        public int GetStartTriggersCount()
        {
            return recorder.MultiTrigger.StartTriggers.Count;
        }

        public int GetStopTriggersCount()
        {
            return recorder.MultiTrigger.StopTriggers.Count;
        }

        /// <summary>
        /// Only And and Or change StartTriggerAlgebra; any other value leaves the current
        /// combination unchanged.
        /// </summary>
        public void SetStartTriggerCombination(TriggerCombination triggerCombination)
        {
            if(triggerCombination == TriggerCombination.And)
            {
                recorder.MultiTrigger.StartTriggerAlgebra = OperationType.And;
            }
            if (triggerCombination == TriggerCombination.Or)
            {
                recorder.MultiTrigger.StartTriggerAlgebra = OperationType.Or;
            }
        }

        /// <summary>
        /// Same mapping as SetStartTriggerCombination, applied to StopTriggerAlgebra.
        /// </summary>
        public void SetStopTriggerCombination(TriggerCombination triggerCombination)
        {
            if (triggerCombination == TriggerCombination.And)
            {
                recorder.MultiTrigger.StopTriggerAlgebra = OperationType.And;
            }
            if (triggerCombination == TriggerCombination.Or)
            {
                recorder.MultiTrigger.StopTriggerAlgebra = OperationType.Or;
            }
        }

        public void SetPreTrigger(double preTrigger)
        {
            // The pre-trigger is stored negated, so a client value of 2.5 becomes -2.5 in
            // Pretrigger, while SetPostTrigger below stores its value unchanged.
            recorder.MultiTrigger.Pretrigger = -preTrigger;
        }

        public void SetPostTrigger(double postTrigger)
        {
            recorder.MultiTrigger.PostTrigger = postTrigger;
        }
    }
}
