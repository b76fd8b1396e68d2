using NorleZo.Globalization;
using NorleZo.PropertyPages;
using NorleZo.Presentation.Contents;
using NorleZo.Presentation.Contents.ImageContent;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using NorleZo.ArtemiSuite.Recorder.PropertyPages;
using NorleZo.ApplicationFramework.Undo;

namespace NorleZo.Recorder.UI.PropertyPage
{
    /// <summary>
    /// Offered when the selection is a sequence of image content focus data. StackOrder 2 sets its
    /// place among the stacked pages.
    /// </summary>
    [ExportPropertyPage(typeof(IEnumerable<ImageContentUserFocusData>), StackOrder = 2)]
    public class ImageContentPropertyPage : IPropertyPage
    {
        private FrameworkElement view;

        #region Imports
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
                return NorleZo.Presentation.Contents.Properties.PresentationContents_Strings.Title_ImageContentProperties;
            }
        }


        /// <summary>
        /// Gets the WPF FrameworkElement that represents this property page.
        /// </summary>
        public FrameworkElement FrameworkElement
        {
            get
            {
                // The view is built on first access and then reused. SelectedObject goes through
                // this property, so setting a selection also creates the view.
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
                // Returns the view model's ContentProviders, not the object that was set. It is
                // null when nothing is selected.
                return (FrameworkElement.DataContext as ImageContentPropertyPageViewModel)?.ContentProviders;
            }
            set
            {
                var userFocusDatas = value as IEnumerable<ImageContentUserFocusData>;
                // Any value that is not such a sequence clears the page. The projection to Content
                // is passed unevaluated, so the view model enumerates it.
                FrameworkElement.DataContext = userFocusDatas != null ? new ImageContentPropertyPageViewModel(userFocusDatas.Select(i => i.Content), undoServiceProvider.UndoService) : null;
            }
        }


        /// <summary>
        /// Gets or sets the collapsed state of this property page within
        /// PropertyPageHost container.
        /// </summary>
        public bool IsCollapsed { get; set; }

        /// <summary>
        /// Static because the view holds no state of the page. The selection reaches it only
        /// through DataContext.
        /// </summary>
        private static FrameworkElement createView()
        {
            return new ImageContentPropertyPageView();
        }
    }
}
