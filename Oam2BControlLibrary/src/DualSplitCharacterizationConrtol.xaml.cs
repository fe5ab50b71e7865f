/*
 * A WPF user control with no code beyond loading its markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace Oam2BControlLibrary
{
    /// <summary>
    /// Interaction logic for DualSplitCharacterizationConrtol.xaml
    /// </summary>
    public partial class DualSplitCharacterizationConrtol : UserControl
    {
        public DualSplitCharacterizationConrtol()
        {
            // Creates the elements declared in markup; skipping it leaves the control blank.
            InitializeComponent();
        }
    }
}
