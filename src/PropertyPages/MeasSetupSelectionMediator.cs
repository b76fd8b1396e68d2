/*
 * Splits a measuring-setup selection into the objects that get property pages and sorts them into
 * groups. FindSubObjects yields the selection itself and then four of its members, in a fixed
 * order. GetGroup places measurable points, case and analog sensor page view models in Selection,
 * and every other sub-object in Context.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using NorleZo.ApplicationFramework.Undo;
using NorleZo.MeasuringSetup.UI.ViewModels;
using NorleZo.PropertyPages;
using NorleZo.Recorder.UI.PropertyPage;
using NorleZo.Recorder.UI.PropertyPage.ViewModels;
using NorleZo.Recorder.UI.ViewModels.MeasurablePoints;

namespace NorleZo.ArtemiSuite.Recorder.PropertyPages;

[ExportCompositionMediator(typeof(MeasSetupSelection))]
public class MeasSetupSelectionMediator : CompositionMediator<MeasSetupSelection>
{
    /// <summary>
    /// With AllowDefault, composition leaves this field null when no IFileViewerService export is
    /// available, instead of failing.
    /// </summary>
    [Import(AllowDefault= true)] private IFileViewerService fileViewerService = null!;

    /// <summary>
    /// Required items are:
    /// measSetupSelection
    /// chanViewModel
    /// MeasurablePointsViewModel
    /// ActiveCaseViewModel
    /// StopConditionsViewModel
    /// </summary>
    /// <param name="measSetupSelection">Current selection</param>
    public override IEnumerable<object?> FindSubObjects(MeasSetupSelection measSetupSelection)
    {
        // Each member is yielded as it is, null or not; nothing is filtered here.
        yield return measSetupSelection;
        yield return measSetupSelection.ChannelViewModel;
        yield return measSetupSelection.MeasurablePoints;
        yield return measSetupSelection.ActiveCase;
        yield return measSetupSelection.StopConditions;
    }

    public override PropertyPageGroups GetGroup(object subObject)
    {
        // Only these runtime types count as Selection. The selection object itself and any other
        // member type fall through to Context.
        if (subObject is MeasurablePointsViewModel ||
            subObject is CaseViewModelEx ||
            subObject is AnalogSensorPropertyPageVm ||
            subObject is AnalogSensorChannelPropertyPageVm)
        {
            return PropertyPageGroups.Selection;
        }

        return PropertyPageGroups.Context;
    }
}
