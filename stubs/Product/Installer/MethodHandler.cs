// Stand-in for the installer engine's Installer.MethodHandler, which runs one broker step (a method
// element) for a client request, as 011's ConfigurationManagerRequest uses it: ctor(client request
// element), ExecuteMethod, UpdateGlobalVariable. The engine's methods are not part of this build:
// ExecuteMethod runs nothing and returns null for every method, which the request reports as that
// step's error. UpdateGlobalVariable keeps nothing, as no method here can read it.
using System.Xml.Linq;

namespace Installer
{
    public class MethodHandler
    {
        public MethodHandler(XElement clientRequest)
        {
        }

        public object ExecuteMethod(XElement method)
        {
            return null;
        }

        public void UpdateGlobalVariable(string key, object value)
        {
        }
    }
}
