/*
 * Merges the undo service's dirty signal with manual SetDirty and Reset into one BehaviorSubject
 * that starts at false. The undo service can only make the state dirty, because its false values
 * are ignored, so only Reset clears it. Repeated values are never emitted. ChangeUndo switches the
 * source, and null leaves none.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using NorleZo.ApplicationFramework.Undo;
using NorleZo.ArtemiSuite.Shared.Module.Persistence;

namespace NorleZo.ArtemiSuite.Recorder
{
    public class RecorderDirtyState : IDirtyState
    {
        private IDisposable undoSubscription;
        /// <summary>
        /// New subscribers get the current value at once, and Value answers IsDirty.
        /// </summary>
        private readonly BehaviorSubject<bool> dirtyStateChanged = new BehaviorSubject<bool>(false);

        public RecorderDirtyState(IUndoService undo)
        {
            this.undoSubscription = undo.DirtyStateChanged.Subscribe(dirtyChanged_OnNext);
        }

        public void ChangeUndo(IUndoService nextUndo) {
            // The old subscription is disposed first so two undo services never feed the state
            // together.
            this.undoSubscription?.Dispose();
            this.undoSubscription = null;
            if (nextUndo != null)
                this.undoSubscription = nextUndo.DirtyStateChanged.Subscribe(dirtyChanged_OnNext);
        }

        public void Reset()
        {
            // Already clean means no emission, so subscribers never see false twice in a row.
            if (!dirtyStateChanged.Value)
                return;

            this.dirtyStateChanged.OnNext(false);
        }

        public void SetDirty()
        {
            if (this.dirtyStateChanged.Value)
                return;

            this.dirtyStateChanged.OnNext(true);
        }

        public bool IsDirty { get { return this.dirtyStateChanged.Value; } }
        public IObservable<bool> DirtyStateChanged { get { return this.dirtyStateChanged.AsObservable(); } }

        private void dirtyChanged_OnNext(bool isDirty)
        {
            // A false from undo, such as after undoing back, does not clear the state; only Reset
            // does.
            if (isDirty)
                SetDirty();
        }
    }
}
