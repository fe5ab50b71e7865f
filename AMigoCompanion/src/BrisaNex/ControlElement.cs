using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace BrisaNex
{
    /// <summary>
    /// Used to describe a control into an XML element
    /// </summary>
    public class ElementInfo
    {
        /// <summary>
        /// Data type of Instrument control and Eeprom variable
        /// </summary>
        [XmlAttribute("type")]
        public string type { get; set; }

        /// <summary>
        /// Used only if type = String.  Number of characters for the String matches the Eeprom
        /// </summary>
        [XmlAttribute("stringlength")]
        public UInt16 FieldSize { get; set; }

        /// <summary>
        /// Value to persist
        /// </summary>
        [XmlAttribute("value")]
        public string Value { get; set; }

        /// <summary>
        /// Of type int.  The Smallest value of Value
        /// </summary>
        [XmlAttribute("min")]
        public Int32 Minimum { get; set; }


        /// <summary>
        /// Of type int.  The Largest Value of value
        /// </summary>
        [XmlAttribute("max")]
        public Int32 Maximum { get; set; }


        /// <summary>
        /// Uniq identifer of a control.  The Name of the the control matches the one with in 
        /// form programs and Eeprom value.  Precendence is given to the form control.
        /// Programs uses the name to find the correct variable mapping to persist the Value.
        /// The uniqueness of the Cell Name are based upon the use of inheritance of Instrument Form Classes.
        /// </summary>
        [XmlAttribute("cellname")]
        public string CellName { get; set; }

        /// <summary>
        /// Handles Display of element to the screen.  If the control is of type
        /// DataGridView, then List of Strings are used to map row titles.  If the control is of type
        /// DatGridControl, then ArrayElements provides more detail per row such as type, Value to persist,
        /// Name of each element(column name or DataGridViewTextBoxControl) to map individual cells of the
        /// DataGrid.
        /// </summary>
        public ControlDescription ControlSetup { get; set; }



        /// <summary>
        /// Constructor.
        /// </summary>
        public ElementInfo()
        {

            // XmlSerializer builds instances through this parameterless constructor. ControlSetup
            // is therefore never null after reading an element whose XML has no ControlSetup
            // child.
            ControlSetup = new ControlDescription();

        }
        /// <summary>
        /// Constructor with List of string for ControlTitles in ControlDescription
        /// </summary>
        /// <param name="name"></param>
        public ElementInfo(List<string> name)
        {

            ControlSetup = new ControlDescription();
            // The caller's list is stored by reference, not copied, so later changes to it show up
            // in ControlTitles.
            ControlSetup.ControlTitles = name;

        }

        /// <summary>
        /// Constructor with List of DataGridControls to be used to map ControlArrayTitles
        /// in the class ControlDescription
        /// </summary>
        /// <param name="dgData"></param>
        public ElementInfo(List<DataGridControl> dgData)
        {

            ControlSetup = new ControlDescription();
            // The grid list is likewise shared with the caller rather than copied.
            ControlSetup.ControlArrayTitles = dgData;

        }
        /// <summary>
        /// Constructor used for the PACForm.
        /// </summary>
        /// <param name="s">Used to set Value</param>
        /// <param name="f">Used to set FieldSize</param>
        /// <param name="t">used to set type</param>
        public ElementInfo(String s, UInt16 f, string t)
        {
            // Unlike the other constructors, this one leaves ControlSetup null, so code reading
            // ControlSetup on such an instance must allow for that. Minimum and Maximum stay 0 and
            // CellName stays null.
            type = t;
            Value = s;
            FieldSize = f;
        }

    }

    /// <summary>
    /// Part of the HardwareElement class.  Describes the specific information per control element in
    /// a DatGridView.  Is part of the List ElementArrayElement from HardwareElement
    /// used for the PACForm
    /// </summary>
    public class DataGridControl
    {
        /// <summary>
        /// Data Type of the element in the cell
        /// </summary>
        [XmlAttribute("type")]
        public string type { get; set; }

        /// <summary>
        /// Value of the element in the cell
        /// </summary>
        [XmlAttribute("value")]
        public string Value { get; set; }

        /// <summary>
        /// Name of the item in a cell.  Used to map a DataGridViewTextBox element
        /// NOTE: DataGridViewComboBox does not require the name field to be filled.  If populated,
        /// the program will ignore the element when displaying the cells on the screen.  It will display the
        /// DataGridViewComboBox object in the cell.
        /// </summary>
        [XmlAttribute("cellname")]
        public string CellName { get; set; }

        /// <summary>
        /// Used for the PACForm.  When using a DataGridViewTextBox that holds a Alarm Number, each
        /// Element is listed here with the following data.
        /// </summary>
        public string ArrayElementName { get; set; }

        /// <summary>
        /// Used For PACForm.  Value to show and persist
        /// </summary>
        public string ArrayElementValue { get; set; }
        /// <summary>
        /// Used for PacForm to display the values on the screen and persist the values
        /// into the correct spot in the eeprom.
        /// </summary>
        [XmlIgnore]
        public Object[] ObjArray { get; private set; }
        /// <summary>
        /// Empty Constructor
        /// </summary>
        public DataGridControl()
        {
        }

        /// <summary>
        /// Constructor used for the PACForm
        /// </summary>
        /// <param name="name">Name of the element.  ie: Alarm Number</param>
        /// <param name="value">Value of the element.  Example: "1" for Alarm 1</param>
        /// <param name="cellname">Name of the Cell to use to store the value into the eeprom matrix</param>
        public DataGridControl(String name, String value, String cellname)
        {
            // Only CellName has XmlAttribute, so it is written as an attribute. ArrayElementName
            // and ArrayElementValue are written as child elements.
            ArrayElementName = name;
            ArrayElementValue = value;
            CellName = cellname; ;
            // ObjArray holds the three arguments by position: 0 is name, 1 is value, 2 is
            // cellname. It is not serialized and only this constructor fills it. An instance read
            // from XML or made with the empty constructor has ObjArray null.
            ObjArray = new Object[3];
            ObjArray[0] = name;
            ObjArray[1] = value;
            ObjArray[2] = cellname;
        }
    }
    /// <summary>
    /// Describes a control of type
    /// DataGridView uses List of Strings to populate row and column titles
    /// DataGridViewTextBox uses List of ElementArrayElements to describe the type, value, name using
    /// the column header, row titles to map physically.
    /// Combo Boxes can also be populated using the DataGridViewTextBox type as described above.
    /// </summary>
    public class ControlDescription
    {
        /// <summary>
        /// Type(s) of controls to expect.  Current Control Types are:
        /// "TextBox"---------Supports most eeprom variable types
        /// "ComboBox"--------These are populated from the Titles array.  Normally have these in
        ///                   hide mode until the value <>0 in the primary TextBox or ComboBox (per view task)
        /// "DataGridView"----When Type is DataGridView, this allows the setup of Rows and Columns on the 
        ///                   Datagrid, but does not populate them.  Only the Titles are used for DataGridViews.
        /// "DataGridControl"-This will have an ArrayElements List of ElementArrayElements to populate cells.
        ///                   The ElementArrayElements list includes element(s) to be displayed in the cells of the 
        ///                   DataGridView.  ie:(Alarms or StreamMethod for OAM PAC Form).  Each element in the list is a cell
        ///                   in correct order from left to right.
        /// "PictureBox" - Let user know that elemente is using a picture.  Application is being developed to
        ///                   test the functionality of PictureBox Controls
        /// </summary>
        [XmlAttribute("ControlType")]
        public ControlType Control { get; set; }

        /// <summary>
        /// Allows rejection of data to be picked up by application.  This version will always handle
        /// including elements found in the class ElementInfo.  
        /// </summary>
        [XmlAttribute("Include")]
        public string IncludeElement { get; set; }

        /// <summary>
        /// Handles the iCanParse "_MODULE_FIRMWARE"  Set to false always.  
        /// Parse uses it to determine some custom coding when looking at certain variables
        /// </summary>
        [XmlAttribute("Const")]
        public string Constant { get; set; }

        /// <summary>
        /// If the PictureBox is specified as the ControlType, these represent name of each element of group
        /// order is important, must be in the same order as they appear.  This is the Horizontal order from
        /// left to right
        /// </summary>
        public List<string> ControlTitles { get; set; }

        /// <summary>
        /// if the DataGridControl is specified as the ControlType. These represent name of each element in the
        /// datagrid.  The order is important and mean that ControlArrayTitles(1) is the 
        /// first element in the DataGridView control and ControlArrayTitles(2) is the second and so
        /// so on.  This is the horizontal order of datagrid from Left to right
        /// </summary>
        public List<DataGridControl> ControlArrayTitles { get; set; }

        /// <summary>
        /// Empty Constructor for iCanParse
        /// </summary>
        public ControlDescription()
        {
            // XmlSerializer only sets attributes present in the XML, so an element without Include
            // keeps "True". Constant is left null here, whereas the other two constructors set it
            // to "False".
            IncludeElement = Boolean.TrueString;
        }
        /// <summary>
        /// Constructor with string(s) that represent titles to a particular Group Control
        /// used for the PACForm to create the titles to rows and columns of the datagridview
        /// used by the program to auto create rows and columns and name them automatically.
        /// </summary>
        /// <param name="titles">List of strings to act as Titles for DatGridView</param>
        public ControlDescription(List<string> titles)
        {
            // Only ControlTitles is set, so ControlArrayTitles stays null. The list is held by
            // reference.
            ControlTitles = titles;
            IncludeElement = Boolean.TrueString;
            Constant = Boolean.FalseString;
        }


        /// <summary>
        /// Constructor with string(s) that represent titles to a particular Group Control
        /// and Types, Values and Cell Name
        /// used for the PACForm to create the titles to rows and columns of the datagridview
        /// used by the program to auto create rows and columns and name them automatically.  Also
        /// populates each Cell of the DataGridView with the characteristics in ElementArrayElement
        /// </summary>
        /// <param name="titles">ArrayElements describes the type, value, name of each of the controls
        /// in the datagridview</param>
        public ControlDescription(List<DataGridControl> titles)
        {
            // Only ControlArrayTitles is set, so ControlTitles stays null. The list is held by
            // reference.
            ControlArrayTitles = titles;
            IncludeElement = Boolean.TrueString;
            Constant = Boolean.FalseString;
        }

    }
}
