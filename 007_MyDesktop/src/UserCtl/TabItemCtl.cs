/*
 * A TabItem carrying the same plugin metadata as ButtonCtl: name, order, type, address, signature
 * and a start-page flag. Each value is kept in a private backing field with no validation or
 * change notification.
 */
using System.Windows.Controls;

namespace MyDesktop.UserCtl
{
    public class TabItemCtl : TabItem
    {
        private string pluginName;
        private int order;
        private int pluginType;
        private string address;
        private string signature;
        private bool isStartPage;


        public string PluginName
        {
            get
            {
                return pluginName;
            }
            set
            {
                pluginName = value;
            }
        }

        /// <summary>
        /// Order is an int with no range check. It stays 0 until set.
        /// </summary>
        public int Order
        {
            get
            {
                return order;
            }
            set
            {
                order = value;
            }
        }


        /// <summary>
        /// PluginType is a plain int. No set of allowed values is enforced here.
        /// </summary>
        public int PluginType
        {
            get
            {
                return pluginType;
            }
            set
            {
                pluginType = value;
            }
        }



        public string Address
        {
            get
            {
                return address;
            }
            set
            {
                address = value;
            }
        }

        public string Signature
        {
            get
            {
                return signature;
            }

            set
            {
                signature = value;
            }
        }

        /// <summary>
        /// This flag is false until set.
        /// </summary>
        public bool IsStartPage
        {
            get
            {
                return isStartPage;
            }

            set
            {
                isStartPage = value;
            }
        }
    }
}
