/*
 * Supplies the task list and its selected item as property page sub-objects, and puts each of them
 * in the Context, Selection and Document groups at once. A change of selected item invalidates the
 * composition so the pages are rebuilt.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using NorleZo.PropertyPages;
using NorleZo.Recorder.UI.ViewModels;

namespace NorleZo.ArtemiSuite.Recorder.PropertyPages;

[ExportCompositionMediator(typeof(TaskListViewModel))]
public class TaskListMediator : CompositionMediator<TaskListViewModel>
{
    private IDisposable? subscription;

    public override IEnumerable<object?> FindSubObjects(TaskListViewModel composition)
    {
        yield return composition;
        yield return composition.SelectedItem;

        // Reached only after both yields have been consumed. OnReset is what disposes this
        // subscription and sets it back to null.
        this.subscription = composition.SelectedItemChanged.Subscribe(o => this.Invalidate());
    }

    protected override void OnReset()
    {
        base.OnReset();
        this.subscription?.Dispose();
        this.subscription = null;
    }

    public override PropertyPageGroups GetGroup(object subObject)
    {
        return PropertyPageGroups.Context | PropertyPageGroups.Selection | PropertyPageGroups.Document;
    }
}
