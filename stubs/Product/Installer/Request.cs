// Stand-in for the installer engine's Installer.Request (the base of one broker request), as 011's
// ConfigurationManagerRequest uses it: ctor(request element, client request element, sequence id),
// RequestElement, ClientRequestElement, Name, Culture, UiCulture, IsApplicable,
// TotalNumberOfProgressSteps, InitReturnElement, SetReturnElementFail, SetGlobalProperty, DoJob.
// The engine is a host program that is not part of this build. This stand-in only holds the
// elements it is given: it evaluates no applicability (every request applies), reads no cultures
// from the request (the creating thread's cultures are kept), and answers no client, so it keeps
// no return element and no global properties.
using System;
using System.Globalization;
using System.Xml.Linq;

namespace Installer
{
    public abstract class Request
    {
        protected Request(XElement xmlRequest, XElement clientRequest, int sequenceId)
        {
            RequestElement = xmlRequest;
            ClientRequestElement = clientRequest;
            Culture = CultureInfo.CurrentCulture;
            UiCulture = CultureInfo.CurrentUICulture;
            IsApplicable = true;
        }

        public XElement RequestElement { get; private set; }

        public XElement ClientRequestElement { get; private set; }

        /// <summary>
        /// The request element's name.
        /// </summary>
        public string Name
        {
            get { return RequestElement.Name.LocalName; }
        }

        public CultureInfo Culture { get; private set; }

        public CultureInfo UiCulture { get; private set; }

        public bool IsApplicable { get; private set; }

        public int TotalNumberOfProgressSteps { get; set; }

        public abstract void DoJob();

        protected void InitReturnElement()
        {
        }

        protected void SetReturnElementFail(string message, Exception exception)
        {
        }

        protected void SetGlobalProperty(string key, object value)
        {
        }
    }
}
