/*
 * Saves online monitor settings under the same contract as the configuration handler: Save falls
 * back to a dialog when no path is known, and internalSaveToFile raises Saving, writes, records
 * the path and resets the dirty state. Unlike the configuration handler it writes straight to the
 * target path inside try/catch/finally, and the finally raises Saved after success and failure
 * alike. ClearFile forgets the path without raising FilePathChanged.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using NorleZo.ArtemiSuite.Shared.Module.Persistence;
using NorleZo.Fundamentals.FileSystem;
using NorleZo.StaticResources;
using NorleZo.UI.Framework.Dialog;
using log4net;

namespace NorleZo.ArtemiSuite.Recorder
{
    internal class OnlineMonitorPersistanceHandler : IPersistenceHandler
    {
        private readonly Func<string> getName;
        private readonly Action<string> saveToFile;

        private readonly IDirtyState dirtyState;
        private string filepath;
        private readonly Subject<Unit> saving = new Subject<Unit>();
        private readonly Subject<Unit> saved = new Subject<Unit>();
        private readonly Subject<string> filePathChanged = new Subject<string>();

        /// <summary>
        /// Entries are logged under the Recorder type's logger name, not this handler's.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(NorleZo.Recorder.Recorder));

        public OnlineMonitorPersistanceHandler(Func<string> getName, Action<string> saveToFile,
            RecorderDirtyState dirtyState)
        {
            this.getName = getName;
            this.saveToFile = saveToFile;
            this.dirtyState = dirtyState;
        }

        public IObservable<Unit> Saving
        {
            get { return saving.AsObservable(); }
        }

        public IObservable<Unit> Saved
        {
            get { return saved.AsObservable(); }
        }

        public bool IsDirty
        {
            get { return this.dirtyState.IsDirty; }
        }

        public IObservable<bool> DirtyStateChanged
        {
            get { return this.dirtyState.DirtyStateChanged; }
        }

        public string ContentName { get { return this.getName(); } }

        public bool HasFile
        {
            // Whitespace-only paths count as no file, as after ClearFile.
            get { return !string.IsNullOrWhiteSpace(filepath); }
        }

        public string FilePath
        {
            get { return filepath; }
            set
            {
                filepath = value;
                filePathChanged.OnNext(value);
            }
        }

        public IObservable<string> FilePathChanged
        {
            get { return this.filePathChanged.AsObservable(); }
        }

        public bool Save()
        {
            if (!HasFile)
                return SaveAs();

            return this.internalSaveToFile(filepath);
        }

        public bool SaveAs()
        {
            // The dialog title is the file type description and no default extension is passed, so
            // the chosen name is used as returned.
            string fileName = DialogService.ShowSaveFileDialog(FileTypes.AsRecorderOnlineMonitorSettings.Description, FileTypes.AsRecorderOnlineMonitorSettings.Filter, null, ContentName, null);

            if (string.IsNullOrEmpty(fileName))
                return false;

            return this.internalSaveToFile(fileName);
        }

        public bool SaveAs(string filePathWithoutExtension)
        {
            // The online monitor extension is appended as is to the given base path.
            var filePath = filePathWithoutExtension + FileTypes.AsRecorderOnlineMonitorSettings.Extension;
            return internalSaveToFile(filePath);
        }

        public void ClearFile(bool shouldBeDirty)
        {
            // No FilePathChanged is raised here; the dirty flag is only raised when requested.
            this.filepath = string.Empty;
            if (shouldBeDirty)
            {
                this.dirtyState.SetDirty();
            }
        }

        private bool internalSaveToFile(string targetFilePath)
        {
            try
            {
                // Raised inside the try, so an exception thrown by a Saving subscriber is logged
                // and returns false like a failed write.
                this.saving.OnNext(Unit.Default);
                this.saveToFile(targetFilePath);
                // The path and the dirty reset are applied only after the write returns; a failed
                // write keeps the old path and dirty state.
                this.FilePath = targetFilePath;
                this.dirtyState.Reset();
                return true;
            }
            catch (Exception e)
            {
                logger.Error($"Saving Online Monitor '{targetFilePath}' failed", e);
                return false;
            }
            finally
            {
                // Runs after both outcomes, once the return value is already fixed.
                this.saved.OnNext(Unit.Default);
            }
        }
    }
}
