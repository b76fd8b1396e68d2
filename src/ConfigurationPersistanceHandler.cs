/*
 * Saves the recorder configuration document for its owner. Save falls back to SaveAs when no path
 * is known, SaveAs asks for one in a save dialog, and every route ends in internalSaveToFile. That
 * method raises Saving, writes through FileHelper.WithIntermediateFileMoveFirst and the owner's
 * save delegate, and on completion records the path, resets the dirty state and raises Saved. The
 * document name and dirty state come from the owner through the constructor.
 */
using System;
using System.IO;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using NorleZo.ApplicationFramework;
using NorleZo.ArtemiSuite.Recorder.Properties;
using NorleZo.ArtemiSuite.Shared.Module.Persistence;
using NorleZo.Fundamentals.FileSystem;
using NorleZo.StaticResources;
using NorleZo.UI.Framework.Dialog;
using log4net;

namespace NorleZo.ArtemiSuite.Recorder
{
    internal class ConfigurationPersistanceHandler : IPersistenceHandler
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ConfigurationPersistanceHandler));

        private readonly Func<string> getName;
        private readonly Action<string> saveToFile;
        private readonly IDirtyState dirtyState;
        private string filepath;
        private readonly Subject<Unit> saving = new Subject<Unit>();
        private readonly Subject<Unit> saved = new Subject<Unit>();
        private readonly Subject<string> filePathChanged = new Subject<string>();

        /// <summary>
        /// The dirty state is taken as RecorderDirtyState but stored and used only through
        /// IDirtyState.
        /// </summary>
        public ConfigurationPersistanceHandler(Func<string> getName, Action<string> saveToFile, RecorderDirtyState dirtyState)
        {
            this.getName = getName;
            this.saveToFile = saveToFile;
            this.dirtyState = dirtyState;
        }

        public IObservable<Unit> Saving { get { return saving.AsObservable(); } }

        public IObservable<Unit> Saved { get { return saved.AsObservable(); } }

        public bool IsDirty
        {
            get { return this.dirtyState.IsDirty; }
        }

        public IObservable<bool> DirtyStateChanged
        {
            get { return this.dirtyState.DirtyStateChanged; }
        }

        public string ContentName { get { return getName(); } }

        public bool HasFile
        {
            // A null, empty or whitespace-only path counts as no file, which is what ClearFile
            // leaves behind.
            get { return !string.IsNullOrWhiteSpace(filepath); }
        }

        public string FilePath
        {
            get { return filepath; }
            set
            {
                filepath = value;
                // Raised on every set, including the same value; ConfigurationDocument turns it
                // into the document name.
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
            {
                return SaveAs();
            }

            return internalSaveToFile(filepath);
        }

        public bool SaveAs()
        {
            string fileName = DialogService.ShowSaveFileDialog(RecorderModule_Strings.DialogTitle_Save_RecorderSettings,
                FileTypes.AsRecorderConfiguration.Filter,
                null,
                ContentName, FileTypes.AsRecorderConfiguration.Extension);

            // A cancelled dialog returns null or empty, and then nothing is raised and false is
            // returned.
            if (string.IsNullOrEmpty(fileName))
                return false;

            return internalSaveToFile(fileName);
        }

        public bool SaveAs(string filePathWithoutExtension)
        {
            // The extension is appended as is: a base path ending in Run1 becomes Run1 followed by
            // the configuration extension.
            var filePath = filePathWithoutExtension + FileTypes.AsRecorderConfiguration.Extension;
            return internalSaveToFile(filePath);
        }

        /// <summary>
        /// Writes the field directly, so no FilePathChanged is raised; the dirty state is only set
        /// when asked and is never cleared here.
        /// </summary>
        public void ClearFile(bool shouldBeDirty)
        {
            this.filepath = string.Empty;
            if (shouldBeDirty)
            {
                this.dirtyState.SetDirty();
            }
        }

        /// <summary>
        /// The result is only correct if the observable completes or fails inside Subscribe,
        /// because result is read right after the call returns.
        /// </summary>
        private bool internalSaveToFile(string targetFile)
        {
            bool result = false;
            this.saving.OnNext(Unit.Default);
            FileHelper.WithIntermediateFileMoveFirst(new FileInfo(targetFile), fi =>
            {
                saveToFile(fi.FullName);
            }, null).Subscribe(_ =>
            {
            },
            e =>
            {
                // On failure Saved is still raised so listeners of Saving see an end, while the
                // file path and dirty state stay unchanged.
                logger.Error(
                    "Saving " + FileTypes.AsRecorderConfiguration.Description + " to " + targetFile + " failed", e);
                saved.OnNext(Unit.Default);
                result = false;
            }, () =>
            {
              
                // The path is set before the reset, so FilePathChanged renames the document before
                // Saved is raised.
                FilePath = targetFile;
                dirtyState.Reset();
                saved.OnNext(Unit.Default);
                result = true;
            });
            return result;
        }
    }
}
