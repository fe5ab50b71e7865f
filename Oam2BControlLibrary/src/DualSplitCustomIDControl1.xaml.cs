/*
 * A WPF user control whose code only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;


namespace Oam2BControlLibrary
{
    /// <summary>
    /// Interaction logic for DualSplitCustomIDControl1.xaml
    /// </summary>
    public partial class DualSplitCustomIDControl1 : UserControl
    {
        public DualSplitCustomIDControl1()
        {
            // Builds the declared element tree; without it nothing is displayed.
            InitializeComponent();
        }
    }
}
