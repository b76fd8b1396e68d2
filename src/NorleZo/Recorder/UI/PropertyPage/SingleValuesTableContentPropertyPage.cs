/*
 * Shows the properties of selected single-values-table contents, and is exported for sequences of
 * SingleValuesTableContentUserFocusData. The view is built on first access and reused after that.
 * Each set of SelectedObject disposes the previous view model, then builds a new one from the
 * selected contents, a documentation schema and the undo service. The schema merges the optional
 * common schema with the selection's schema providers. Any value of another type clears the data
 * context.
 */
using NorleZo.Globalization;
using NorleZo.PropertyPages;
using NorleZo.Presentation.Contents;
using NorleZo.Presentation.Contents.Properties;
using NorleZo.Presentation.Contents.SingleValuesTableContent;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using NorleZo.ArtemiSuite.Recorder.PropertyPages;
using NorleZo.ApplicationEnvironment;
using NorleZo.UGS.UI.DiagramCommon.PropertyPage;
using NorleZo.ApplicationFramework.Undo;


namespace NorleZo.Recorder.UI.PropertyPage
{
    [ExportPropertyPage(typeof(IEnumerable<SingleValuesTableContentUserFocusData>), StackOrder = 2)]
    public class SingleValuesTableContentPropertyPage : IPropertyPage
    {
        private FrameworkElement view;

        #region Imports
        /// <summary>
        /// With AllowDefault, composition succeeds even without an IDocumentationSchema export. The
        /// field then stays null and is passed to MergedDocumentationSchema as null.
        /// </summary>
        [Import(AllowDefault = true)]
        private IDocumentationSchema commonDocumentationSchema;
        
        [Import]
        private IUndoServiceProvider undoServiceProvider;
        #endregion Imports

        /// <summary>
        /// Gets the title of this property page.
        /// </summary>
        public string Title
        {
            get
            {
                return PresentationContents_Strings.Title_SingleValuesTableContentProperties;
            }
        }


        /// <summary>
        /// Gets the WPF FrameworkElement that represents this property page.
        /// </summary>
        public FrameworkElement FrameworkElement
        {
            get
            {
                // The view is created only once and then kept, so every view model set below binds
                // to the same view.
                return view ?? (view = createView());
            }
        }

        /// <summary>
        /// Gets the information for the help button in the property page frame.
        /// </summary>
        public OnlineHelpTopic HelpTopic
        {
            get
            {
                return OnlineHelpTopic.FlowControl_Reference_Property_ImageContentPropertyPage;
            }
        }


        /// <summary>
        /// Gets or sets the object to be displayed in the property grid.
        /// </summary>
        public object SelectedObject
        {
            get
            {
                // This returns the view model, not the sequence that was set, so reading the
                // property does not give back the assigned value.
                return FrameworkElement.DataContext;
            }
            set
            {
                // The old view model is disposed before the type check, so setting null or any
                // other value also releases it.
                SingleValuesTableContentPropertyPageViewModel oldViewModel = FrameworkElement.DataContext as SingleValuesTableContentPropertyPageViewModel;
                if (oldViewModel != null)
                {
                    oldViewModel.Dispose();
                }

                var userFocusDatas = value as IEnumerable<SingleValuesTableContentUserFocusData>;
                if (userFocusDatas != null)
                {
                    // ToArray takes the contents once, so the view model gets a fixed list rather
                    // than a query that runs again.
                    var contents = userFocusDatas.Select(i => i.Content).ToArray();

                    // Distinct keeps repeated providers once, null entries are removed, and OfType
                    // keeps only IDocumentationSchemaProvider instances. For example, three items
                    // with providers A, A and null yield [A].
                    var schemaProviders = userFocusDatas
                        .Select(i => i.SchemaProviders)
                        .Distinct()
                        .Where(i=>i != null)
                        .OfType<IDocumentationSchemaProvider>()
                        .ToArray();

                    var documentationSchema = new MergedDocumentationSchema(commonDocumentationSchema, schemaProviders);

                    FrameworkElement.DataContext = new SingleValuesTableContentPropertyPageViewModel(contents, documentationSchema, undoServiceProvider.UndoService);
                }
                else
                {
                    FrameworkElement.DataContext = null;
                }
            }
        }       


        /// <summary>
        /// Gets or sets the collapsed state of this property page within
        /// PropertyPageHost container.
        /// </summary>
        public bool IsCollapsed { get; set; }

        private static FrameworkElement createView()
        {
            return new NorleZo.Presentation.Contents.SingleValuesTableContent.SingleValuesTableContentPropertyPage();
        }
    }
}
