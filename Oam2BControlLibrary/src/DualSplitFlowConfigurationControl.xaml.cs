/*
 * A WPF user control whose code only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace Oam2BControlLibrary
{
    /// <summary>
    /// Interaction logic for DualSplitFlowConfigurationControl.xaml
    /// </summary>
    public partial class DualSplitFlowConfigurationControl : UserControl
    {
        public DualSplitFlowConfigurationControl()
        {
            // Builds the declared visual tree; without this call the control shows nothing.
            InitializeComponent();
        }
    }
}
