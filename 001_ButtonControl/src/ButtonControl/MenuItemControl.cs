/*
 * Extends the WPF MenuItem with five plain properties (a name, an integer operation code, an
 * object id, a form-XML flag and a category name), so each menu entry carries its own data.
 */
using System.Windows.Controls;

namespace ButtonControl
{
    public class MenuItemControl : MenuItem
    {
        private string menuItemName;

        public string MenuItemName
        {
            get { return menuItemName; }
            set { menuItemName = value; }
        }



        /// <summary>
        /// Stored as a raw int with no range check, so any value, including zero or a negative one,
        /// is accepted.
        /// </summary>
        private int operation;

        public int Operation
        {
            get { return operation; }
            set { operation = value; }
        }




        private int objId;

        public int ObjId
        {
            get { return objId; }
            set { objId = value; }
        }



        private bool isFormXML;

        public bool IsFormXML
        {
            get { return isFormXML; }
            set { isFormXML = value; }
        }

        private string categoryName;
        public string CategoryName
        {
            get { return categoryName; }
            set { categoryName = value; }
        }
    }
}
