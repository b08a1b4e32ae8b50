/*
 * A placeholder manager whose file name is the fixed string "base". ResourcesManager stores it
 * when no matching file is found, and replaces it on the next lookup for that name.
 */
using System.Resources;
using System.Threading;	// for the volatile construct
using System.Windows.Forms;
using ValreNex.Internationalization.Interfaces;

namespace ValreNex.Internationalization.ResourceManagement
{
    internal class ResourceManagerStub : ResourceManagerBase
    {
        public override string GetResourceFileName()
        {
            return "base";
        }
    }
}
