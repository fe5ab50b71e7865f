/*
 * A WPF user control whose only logic is loading its markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace Oam2BControlLibrary
{
    /// <summary>
    /// Interaction logic for DualSplitDisplayConfigurationControl.xaml
    /// </summary>
    public partial class DualSplitDisplayConfigurationControl : UserControl
    {
        public DualSplitDisplayConfigurationControl()
        {
            // Builds the declared visual tree; omitting this call leaves the control empty.
            InitializeComponent();
        }
    }
}
