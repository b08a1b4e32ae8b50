using System;
using System.Xml.Linq;

namespace Installer.InstallerUtil
{
    /// <summary>
    /// Event data that carries one XElement, such as the GlobalPropChangedEvent element with the
    /// changed property's name and value.
    /// </summary>
    public class XElementArgs : EventArgs
    {
        public XElementArgs(XElement element)
        {
            Element = element;
        }

        public XElement Element { get; private set; }
    }
}
