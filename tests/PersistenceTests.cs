/*
 * Drives the configuration and online monitor persistence handlers through saving, save-as,
 * clearing and failing writes in a per-test temporary folder. Each handler gets a name function,
 * this class's Write callback and a dirty state over an undo service, and RecordEdit on that
 * service is what makes the handler dirty. Its Saving, Saved and FilePathChanged streams are
 * recorded as strings in order. The dialog's static save answer supplies the path, and when no
 * answer is set the dialog acts as cancelled. The constructor creates the folder, and Dispose
 * resets the answer and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive;
using NorleZo.ArtemiSuite.Recorder;
using NorleZo.Presentation.UI.Undo;
using NorleZo.UI.Framework.Dialog;
using Xunit;

namespace Recorder.Tests
{
    // Every test that sets the dialog's static answer lives in this class, so none of them run in parallel.
    public class PersistenceTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID gives every test its own folder, so file listings see only that test's
        /// output.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "PersistenceTests-" + Guid.NewGuid().ToString("N"));
        private readonly PresentationUndoService undo = new PresentationUndoService();
        private readonly List<string> events = new List<string>();
        private readonly List<string> writes = new List<string>();
        /// <summary>
        /// What Write puts into the file; tests change it to tell an old save from a new one.
        /// </summary>
        private string content = "v1";
        /// <summary>
        /// When set, Write throws after it has already written the file.
        /// </summary>
        private bool failing;

        public PersistenceTests()
        {
            Directory.CreateDirectory(this.dir);
        }

        public void Dispose()
        {
            DialogService.SaveFileAnswer = null;
            Directory.Delete(this.dir, true);
        }

        /// <summary>
        /// The first save asks for a path, reports it between Saving and Saved, and clears the
        /// dirty flag. The data goes first to a different file in the same folder, and only the
        /// target remains afterwards. A second save reuses the stored path.
        /// </summary>
        [Fact]
        public void ConfigurationSave_AsksOnceThenWritesThroughIntermediateFileAndCleans()
        {
            var handler = this.Configuration();
            this.undo.RecordEdit();
            var target = Path.Combine(this.dir, "Doc.rcfg");
            DialogService.SaveFileAnswer = target;

            Assert.True(handler.Save());

            Assert.Equal(new[] { "Saving", "Path " + target, "Saved" }, this.events);
            Assert.Equal(target, handler.FilePath);
            Assert.False(handler.IsDirty);
            // The first write went somewhere other than the target, yet into the target's folder.
            Assert.NotEqual(target, this.writes[0]);
            Assert.Equal(this.dir, Path.GetDirectoryName(this.writes[0]));
            Assert.Equal(new[] { target }, Directory.GetFiles(this.dir));
            Assert.Equal("v1", File.ReadAllText(target));

            // Clearing the answer shows that the second save does not depend on asking again.
            DialogService.SaveFileAnswer = null;
            this.content = "v2";
            Assert.True(handler.Save());
            Assert.Equal("v2", File.ReadAllText(target));
            Assert.Equal(new[] { target }, Directory.GetFiles(this.dir));
        }

        /// <summary>
        /// With no answer the save is cancelled: there are no events, no write and no file, and the
        /// handler stays dirty.
        /// </summary>
        [Fact]
        public void ConfigurationSave_Cancelled_ReturnsFalseAndChangesNothing()
        {
            var handler = this.Configuration();
            this.undo.RecordEdit();

            Assert.False(handler.Save());

            Assert.Empty(this.events);
            Assert.Empty(this.writes);
            Assert.False(handler.HasFile);
            Assert.True(handler.IsDirty);
        }

        /// <summary>
        /// A failing write still pairs Saving with Saved, keeps the earlier path and the dirty
        /// flag, and leaves the target with its old content and no leftover intermediate file.
        /// </summary>
        [Fact]
        public void ConfigurationSave_WriteThrows_KeepsPathDirtyFlagAndOldContent()
        {
            var handler = this.Configuration();
            var target = Path.Combine(this.dir, "Doc.rcfg");
            DialogService.SaveFileAnswer = target;
            // This first save fixes the path and the v1 content that the failed save is compared
            // against.
            Assert.True(handler.Save());
            this.undo.RecordEdit();
            this.events.Clear();
            this.content = "v2";
            this.failing = true;

            Assert.False(handler.Save());

            Assert.Equal(new[] { "Saving", "Saved" }, this.events);
            Assert.Equal(target, handler.FilePath);
            Assert.True(handler.IsDirty);
            Assert.Equal("v1", File.ReadAllText(target));
            Assert.Equal(new[] { target }, Directory.GetFiles(this.dir));
        }

        /// <summary>
        /// SaveAs adds the .rcfg extension when the given path has none, and writes there without
        /// asking.
        /// </summary>
        [Fact]
        public void ConfigurationSaveAs_PathWithoutExtension_AppendsTheConfigurationExtension()
        {
            var handler = this.Configuration();

            Assert.True(handler.SaveAs(Path.Combine(this.dir, "Doc")));

            var target = Path.Combine(this.dir, "Doc.rcfg");
            Assert.Equal(target, handler.FilePath);
            Assert.Equal("v1", File.ReadAllText(target));
        }

        /// <summary>
        /// ClearFile(true) drops the file and marks the handler dirty without raising
        /// FilePathChanged or any other event.
        /// </summary>
        [Fact]
        public void ConfigurationClearFile_DropsTheFileAndSetsDirtyWithoutPathChange()
        {
            var handler = this.Configuration();
            Assert.True(handler.SaveAs(Path.Combine(this.dir, "Doc")));
            this.events.Clear();

            handler.ClearFile(true);

            Assert.False(handler.HasFile);
            Assert.True(handler.IsDirty);
            Assert.Empty(this.events);
        }

        /// <summary>
        /// The same ask, report and reuse sequence as the configuration handler, with an .rmon
        /// target.
        /// </summary>
        [Fact]
        public void OnlineMonitorSave_AsksOnceThenWritesAndCleans()
        {
            var handler = this.OnlineMonitor();
            this.undo.RecordEdit();
            var target = Path.Combine(this.dir, "Monitor.rmon");
            DialogService.SaveFileAnswer = target;

            Assert.True(handler.Save());

            Assert.Equal(new[] { "Saving", "Path " + target, "Saved" }, this.events);
            Assert.Equal(target, handler.FilePath);
            Assert.False(handler.IsDirty);
            Assert.Equal("v1", File.ReadAllText(target));

            DialogService.SaveFileAnswer = null;
            this.content = "v2";
            Assert.True(handler.Save());
            Assert.Equal("v2", File.ReadAllText(target));
        }

        /// <summary>
        /// When the very first save fails, no file path is stored and the handler stays dirty.
        /// </summary>
        [Fact]
        public void OnlineMonitorSave_WriteThrows_ReturnsFalseWithSavingAndSavedPaired()
        {
            var handler = this.OnlineMonitor();
            this.undo.RecordEdit();
            DialogService.SaveFileAnswer = Path.Combine(this.dir, "Monitor.rmon");
            this.failing = true;

            Assert.False(handler.Save());

            Assert.Equal(new[] { "Saving", "Saved" }, this.events);
            Assert.False(handler.HasFile);
            Assert.True(handler.IsDirty);
        }

        // As the documents build them: the handler over a dirty state over the document's undo service.
        private ConfigurationPersistanceHandler Configuration()
        {
            var handler = new ConfigurationPersistanceHandler(() => "Doc", this.Write, new RecorderDirtyState(this.undo));
            // Subscribing before returning the handler ensures that every event from the first
            // Save is recorded.
            this.Watch(handler.Saving, handler.Saved, handler.FilePathChanged);
            return handler;
        }

        private OnlineMonitorPersistanceHandler OnlineMonitor()
        {
            var handler = new OnlineMonitorPersistanceHandler(() => "Monitor", this.Write, new RecorderDirtyState(this.undo));
            this.Watch(handler.Saving, handler.Saved, handler.FilePathChanged);
            return handler;
        }

        private void Watch(IObservable<Unit> saving, IObservable<Unit> saved, IObservable<string> filePathChanged)
        {
            saving.Subscribe(_ => this.events.Add("Saving"));
            saved.Subscribe(_ => this.events.Add("Saved"));
            filePathChanged.Subscribe(path => this.events.Add("Path " + path));
        }

        // A failing write has already written part of its file, as a full disk would leave it.
        private void Write(string path)
        {
            // The path is recorded before writing, so tests can check where the data went even
            // when the write fails.
            this.writes.Add(path);
            File.WriteAllText(path, this.content);
            if (this.failing)
                throw new IOException("Disk full");
        }
    }
}
