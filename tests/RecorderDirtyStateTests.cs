/*
 * Checks how a dirty flag fed by an undo service reacts to recorded edits, undo, explicit SetDirty
 * and Reset, and to swapping that undo service for another one or for null.
 */
using System;
using System.Collections.Generic;
using NorleZo.ArtemiSuite.Recorder;
using NorleZo.Presentation.UI.Undo;
using Xunit;

namespace Recorder.Tests
{
    public class RecorderDirtyStateTests
    {
        [Fact]
        public void UndoBackToClean_KeepsTheFlagUntilReset_AndNoValueRepeats()
        {
            var undo = new PresentationUndoService();
            var state = new RecorderDirtyState(undo);
            // The expected sequence false, true, false can only start with false if the current
            // value is pushed on subscribe, since nothing else clears the flag before the first
            // edit.
            var published = new List<bool>();
            state.DirtyStateChanged.Subscribe(published.Add);

            undo.RecordEdit();
            undo.RecordEdit();
            state.SetDirty();
            // Undoing both edits returns the undo history to its start, yet the flag stays set
            // until Reset.
            undo.Undo();
            undo.Undo();
            Assert.True(state.IsDirty);

            state.Reset();
            // The second Reset publishes nothing because the value is already false.
            state.Reset();

            Assert.False(state.IsDirty);
            Assert.Equal(new[] { false, true, false }, published);
        }

        [Fact]
        public void ChangeUndo_MovesTheFeed_AndNullLeavesSetDirtyAndResetInControl()
        {
            var first = new PresentationUndoService();
            var second = new PresentationUndoService();
            var state = new RecorderDirtyState(first);

            // After the swap only edits on second reach the state; edits on first are no longer
            // observed.
            state.ChangeUndo(second);
            first.RecordEdit();
            Assert.False(state.IsDirty);
            second.RecordEdit();
            Assert.True(state.IsDirty);

            state.Reset();
            // With no undo service, edits are ignored and only SetDirty and Reset move the flag.
            state.ChangeUndo(null);
            second.RecordEdit();
            Assert.False(state.IsDirty);
            state.SetDirty();
            Assert.True(state.IsDirty);
            state.Reset();
            Assert.False(state.IsDirty);
        }
    }
}
