/*
 * Two holders expose content through IContentProvider<T>: one wraps an image content, the other a
 * single-values table content together with the schema providers given with it. Both keep the
 * references exactly as passed, in get-only properties, and add no checks.
 */
namespace NorleZo.ArtemiSuite.Recorder.PropertyPages
{
    using System.Collections.Generic;

    using NorleZo.Presentation;
    using NorleZo.Presentation.Contents;
    using NorleZo.Presentation.Contents.ImageContent;
    using NorleZo.Presentation.Contents.SingleValuesTableContent;

    public class ImageContentUserFocusData : IContentProvider<ImageContent>
    {
        public ImageContentUserFocusData(ImageContent content)
        {
            this.Content = content;
        }

        public ImageContent Content { get; }
    }

    public class SingleValuesTableContentUserFocusData : IContentProvider<SingleValuesTableContent>
    {
        public SingleValuesTableContentUserFocusData(SingleValuesTableContent content, IEnumerable<IPresentationDocumentationSchemaProvider> schemaProviders)
        {
            this.Content = content;
            this.SchemaProviders = schemaProviders;
        }

        public SingleValuesTableContent Content { get; }

        public IEnumerable<IPresentationDocumentationSchemaProvider> SchemaProviders { get; }
    }
}
