/*
 * Property page for CaseViewModelEx objects that binds its XAML directly to the selected object.
 * SelectedObject reads and writes DataContext with no type check or wrapping, so a value of any
 * type becomes the binding source as it is.
 */
using System.Windows;
using System.Windows.Controls;
using NorleZo.ArtemiSuite.Recorder.Properties;
using NorleZo.Globalization;
using NorleZo.PropertyPages;
using NorleZo.Recorder.UI.ViewModels.MeasurablePoints;

namespace NorleZo.ArtemiSuite.Recorder.PropertyPages.UI
{

    /// <summary>
    /// Interaction logic for CaseViewModelExPropertyPage.xaml
    /// </summary>
    [ExportPropertyPage(typeof(CaseViewModelEx))]
    // ReSharper disable once RedundantExtendsListEntry
    public partial class CaseViewModelExPropertyPage : UserControl, IPropertyPage
    {
        public CaseViewModelExPropertyPage()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The title comes from the resource strings rather than a literal, so it follows the
        /// localized module title.
        /// </summary>
        public string Title => RecorderModule_Strings.Title_PropPage_Module;

        public FrameworkElement FrameworkElement => this;

        public OnlineHelpTopic HelpTopic => OnlineHelpAddressing.CaseViewModel;


        public object SelectedObject
        {
            get
            {
                return this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }


        /// <summary>
        /// Unlike the other pages here, IsCollapsed has no initializer, so it starts false and this
        /// page begins expanded.
        /// </summary>
        public bool IsCollapsed
        {
            get;
            set;
        }
    }
}
