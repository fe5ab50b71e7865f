/*
 * A WPF user control whose only logic is loading its markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace Oam2BControlLibrary
{
    /// <summary>
    /// Interaction logic for DualSplitAnanlogOutConfigControl.xaml
    /// </summary>
    public partial class DualSplitAnanlogOutConfigControl : UserControl
    {
        public DualSplitAnanlogOutConfigControl()
        {
            // Builds the declared visual tree; without this call the control shows nothing.
            InitializeComponent();
        }
    }
}
