/*
 * Splits a recorder configuration selection into the recorder and the current selection. It
 * invalidates itself whenever the recorder's filename property catalog changes. Subscriptions sit
 * in one CompositeDisposable, which is cleared at the start of each enumeration and on reset, so
 * at most the latest subscription stays active.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reactive.Disposables;
using NorleZo.PropertyPages;
using NorleZo.Recorder.UI.PropertyPage;
using NorleZo.Recorder.UI.PropertyPage.ViewModels;

namespace NorleZo.ArtemiSuite.Recorder.PropertyPages;

[ExportCompositionMediator(typeof(RecorderConfigurationSelection))]
public class RecorderMediator : CompositionMediator<RecorderConfigurationSelection>
{
    private readonly CompositeDisposable resources = new CompositeDisposable();

    public override PropertyPageGroups GetGroup(object subObject)
    {
        if (subObject is MeasSetupSelection ||
            subObject is CanEventChannelPpVm || // can event channel page vm
            subObject is FlexEventChannelPpVm || //  flex event channel page vm
            subObject is BinaryEventChannelPpVm // binary event channel page vm
           )
        {
            // The recorder object is not one of these types, so it always lands in Context.
            return PropertyPageGroups.Selection;
        }

        return PropertyPageGroups.Context;
    }

    protected override void OnReset()
    {
        // Clear disposes the catalog subscription, so a reset composition stops reacting to
        // catalog changes.
        this.resources.Clear();
        base.OnReset();
    }

    public override IEnumerable<object?> FindSubObjects(RecorderConfigurationSelection composition)
    {
        // Disposes the subscription from an earlier enumeration before a new one is added further
        // down.
        resources.Clear();
        yield return composition.RecorderConfiguration.Recorder;
        if (composition.Selection != null)
        {
            yield return composition.Selection;
        }

        // This runs only when the caller enumerates past the last yield. A partially enumerated
        // sequence leaves no catalog subscription.
        var subscription = composition.RecorderConfiguration.Recorder.FilenameGeneration.PropertyCatalogChanged.Subscribe(catalog => this.Invalidate());
        resources.Add(subscription);
    }
}
