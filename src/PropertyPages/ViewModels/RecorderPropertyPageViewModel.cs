/*
 * Wraps a recorder's filename generation settings and its default coordinate system so the
 * recorder property page can bind to them. Setters write through to the FilenameGeneration object
 * and raise change notifications. Filename and catalog changes made elsewhere arrive through
 * subscriptions that raise the same notifications. These subscriptions live in a
 * CompositeDisposable that OnDispose releases, so the owner disposes the view model when the
 * recorder is deselected.
 */
using System;
using System.Reactive.Disposables;
using NorleZo.MeasuringSetup.UI.ViewModels;
using NorleZo.Recorder;
using NorleZo.Recorder.ConfigurationServices;
using NorleZo.UI.Framework.Infrastructure;
using NorleZo.Variables;

namespace NorleZo.ArtemiSuite.Recorder.PropertyPages.ViewModels;

public class RecorderPropertyPageViewModel : ViewModelBase
{
    /// <summary>
    /// Taken from the recorder once in the constructor, and all properties below read and write
    /// through it.
    /// </summary>
    private readonly FilenameGeneration fnGeneration;
    private readonly CoordSystemViewModel defaultCoordSystem;
    private CompositeDisposable disposables; // allow overwriting

    public RecorderPropertyPageViewModel(NorleZo.Recorder.Recorder recorder)
    {
        this.disposables = new CompositeDisposable();
        this.fnGeneration = recorder.FilenameGeneration;
        // Subscribes to filename changes so that pattern, base directory and resulting filename
        // are re-announced together.
        this.disposables.Add(fnGeneration.FilenameChanged.Subscribe(this.filenameChanged_OnNext));
        // A catalog change only re-announces FilenameCatalog; the emitted catalog itself is not
        // used.
        this.disposables.Add(fnGeneration.PropertyCatalogChanged.Subscribe((PropertyCatalog pc) => this.OnPropertyChanged(nameof(this.FilenameCatalog))));


        this.defaultCoordSystem = new CoordSystemViewModel(recorder.DefaultCoordSystem, false);
    }

    protected override void OnDispose()
    {
        base.OnDispose();
        this.disposables.Dispose();
    }

    /// <summary>
    /// Ignores the emitted filename and only raises notifications, so bindings re-read the three
    /// values from fnGeneration.
    /// </summary>
    private void filenameChanged_OnNext(string filename)
    {
        this.OnPropertyChanged(nameof(this.FilenamePattern));
        this.OnPropertyChanged(nameof(this.BaseDirectory));
        this.OnPropertyChanged(nameof(this.ResultingFilename));
    }

    public PropertyCatalog FilenameCatalog => this.fnGeneration.Catalog;

    public string? FilenamePattern
    {
        get => this.fnGeneration.FilenamePattern;
        set
        {
            this.fnGeneration.FilenamePattern = value;
            this.OnPropertyChanged(nameof(this.FilenamePattern));
            // ResultingFilename is re-announced along with the pattern, so a binding to it picks
            // up the new value.
            this.OnPropertyChanged(nameof(this.ResultingFilename));
        }
    }

    public string? ResultingFilename => this.fnGeneration.ResultingFilename;

    public string? BaseDirectory
    {
        get => this.fnGeneration.BaseDirectory;
        set
        {
            this.fnGeneration.BaseDirectory = value;
            this.OnPropertyChanged(nameof(this.BaseDirectory));
        }
    }
    public bool AllowOverwrite
    {
        get => this.fnGeneration.AllowOverwrite;
        set
        {
            this.fnGeneration.AllowOverwrite = value;
            this.OnPropertyChanged(nameof(this.AllowOverwrite));
        }
    }

    public bool UsePatternGeneration
    {
        get => this.fnGeneration.UsePatternGeneration;
        set
        {
            this.fnGeneration.UsePatternGeneration = value;
            this.OnPropertyChanged(nameof(this.UsePatternGeneration));
        }
    }

    /// <summary>
    /// Built once in the constructor from the recorder's default coordinate system, so this always
    /// returns that same instance.
    /// </summary>
    public CoordSystemViewModel DefaultCoordSystem => this.defaultCoordSystem;
}
