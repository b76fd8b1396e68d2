// Stand-in for the host's UI framework: view-model bases, commands, dialogs, file helpers and the presentation undo service.
using System;
using System.ComponentModel;
using System.IO;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace NorleZo.UI.Framework.Infrastructure
{
    public abstract class NotifyPropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Stores a new value and raises its change; an equal value changes nothing.</summary>
        protected bool Set<T>(ref T field, T value, string propertyName)
        {
            if (Equals(field, value))
                return false;
            field = value;
            this.OnPropertyChanged(propertyName);
            return true;
        }
    }

    public abstract class ViewModelBase : NotifyPropertyChangedBase, IDisposable
    {
        public void Dispose()
        {
            this.OnDispose();
        }

        protected virtual void OnDispose()
        {
        }
    }

    public class RelayCommand : ICommand
    {
        private readonly Action execute;
        private readonly Func<bool> canExecute;

        public RelayCommand(Action execute, Func<bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return this.canExecute == null || this.canExecute();
        }

        public void Execute(object parameter)
        {
            this.execute();
        }
    }
}

namespace NorleZo.UI.Framework.Dialog
{
    public static class DialogService
    {
        /// <summary>The path the user picks in the next save dialog; null cancels it.</summary>
        public static string SaveFileAnswer { get; set; }

        public static string ShowSaveFileDialog(string title, string filter, string initialDirectory, string defaultFileName, string defaultExtension)
        {
            return SaveFileAnswer;
        }
    }
}

namespace NorleZo.Fundamentals.FileSystem
{
    public static class FileHelper
    {
        /// <summary>
        /// Runs the write on an intermediate file beside the target and then moves it over the target, so
        /// an existing target is replaced only once the write has finished. It completes, or errors with
        /// what the write threw, synchronously on Subscribe; on an error the target stays as it was.
        /// </summary>
        public static IObservable<Unit> WithIntermediateFileMoveFirst(FileInfo target, Action<FileInfo> write, string intermediateSuffix)
        {
            return Observable.Defer(() =>
            {
                var intermediate = new FileInfo(target.FullName + (intermediateSuffix ?? ".tmp"));
                try
                {
                    write(intermediate);
                    // Replace swaps in one step, so a failed move still leaves the old target.
                    if (File.Exists(target.FullName))
                        File.Replace(intermediate.FullName, target.FullName, null);
                    else
                        File.Move(intermediate.FullName, target.FullName);
                    return Observable.Empty<Unit>();
                }
                catch (Exception e)
                {
                    if (File.Exists(intermediate.FullName))
                        File.Delete(intermediate.FullName);
                    return Observable.Throw<Unit>(e);
                }
            });
        }
    }
}

namespace NorleZo.Presentation.UI.Undo
{
    /// <summary>
    /// Keeps the edits of a presentation; it is dirty while an edit is left to undo. Every edit and undo
    /// publishes the state, so a listener that was reset in between hears of the next edit.
    /// </summary>
    public class PresentationUndoService : ApplicationFramework.Undo.IUndoService
    {
        private readonly BehaviorSubject<bool> dirty = new BehaviorSubject<bool>(false);
        private int edits;

        public IObservable<bool> DirtyStateChanged => this.dirty.AsObservable();

        public void RecordEdit()
        {
            this.edits++;
            this.dirty.OnNext(true);
        }

        public void Undo()
        {
            if (this.edits > 0)
                this.dirty.OnNext(--this.edits > 0);
        }
    }
}
