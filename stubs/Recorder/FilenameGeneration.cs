// Stand-in for the recorder library's file name settings: a base directory and a pattern whose variables are resolved from a property catalogue.
using System;
using System.IO;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using NorleZo.Variables;

namespace NorleZo.Recorder
{
    public class FilenameGeneration
    {
        /// <summary>The extension of the files the recorder writes.</summary>
        public const string RecordingExtension = ".hdf";

        private readonly Subject<string> filenameChanged = new Subject<string>();
        private readonly Subject<PropertyCatalog> propertyCatalogChanged = new Subject<PropertyCatalog>();
        private string baseDirectory = string.Empty;
        private string filenamePattern = "Recording";
        private PropertyCatalog catalog = new PropertyCatalog();

        public string BaseDirectory
        {
            get { return this.baseDirectory; }
            set
            {
                this.baseDirectory = value;
                this.filenameChanged.OnNext(this.ResultingFilename);
            }
        }

        public string FilenamePattern
        {
            get { return this.filenamePattern; }
            set
            {
                this.filenamePattern = value;
                this.filenameChanged.OnNext(this.ResultingFilename);
            }
        }

        public bool AllowOverwrite { get; set; }

        public bool UsePatternGeneration { get; set; }

        public string ResultingFilename => Path.Combine(this.baseDirectory ?? string.Empty, this.ResolveVariables(this.filenamePattern ?? string.Empty)) + RecordingExtension;

        public IObservable<string> FilenameChanged => this.filenameChanged.AsObservable();

        public PropertyCatalog Catalog
        {
            get { return this.catalog; }
            set
            {
                this.catalog = value;
                this.propertyCatalogChanged.OnNext(value);
            }
        }

        public IObservable<PropertyCatalog> PropertyCatalogChanged => this.propertyCatalogChanged.AsObservable();

        /// <summary>Expands the variables in a text; environment variables are the ones known here.</summary>
        public string ResolveVariables(string text)
        {
            return Environment.ExpandEnvironmentVariables(text);
        }
    }
}

namespace NorleZo.Variables
{
    /// <summary>The catalogue of properties that file name patterns may use.</summary>
    public class PropertyCatalog
    {
    }
}
