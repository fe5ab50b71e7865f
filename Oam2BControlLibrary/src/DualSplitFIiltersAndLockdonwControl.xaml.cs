/*
 * A WPF user control with no behaviour beyond loading its markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace Oam2BControlLibrary
{
    /// <summary>
    /// Interaction logic for DualSplitFIiltersAndLockdonwControl.xaml
    /// </summary>
    public partial class DualSplitFIiltersAndLockdonwControl : UserControl
    {
        public DualSplitFIiltersAndLockdonwControl()
        {
            // Creates the elements declared in markup; without it the control renders empty.
            InitializeComponent();
        }
    }
}
