/*
 * Runs one installer request by calling each child of its Method element through a MethodHandler,
 * reporting progress and errors to the parent service. ExecutedFunctions starts at the count
 * passed in and rises by one per step run, or by the whole step count when the request is not
 * applicable, so it remains a running total against _totalFunctions. A step stops the request when
 * the static GlobalLog.Error flag was raised during it, or when it returns false without a
 * SetReturnProperty attribute; a null return is only reported. Values named by SetReturnProperty
 * are stored for later steps and written back into the client request.
 */
using System;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using ConfigurationManager.Business.Cymevia.Common.Services;
using Installer;
using Installer.InstallerUtil;

namespace ConfigurationManager.Business.Cymevia.Services.InstallerSupport
{
    /// <summary>
    /// Installer request that reports its progress and errors through an <see cref="ICymeviaService"/>.
    /// </summary>
    public class ConfigurationManagerRequest : Request
    {
        private readonly ICymeviaService _parentService;
        private readonly int _totalFunctions;
        private readonly string _jobName;

        public int ExecutedFunctions { get; set; }

        public ConfigurationManagerRequest(ICymeviaService parentService, string jobName, XElement xmlRequest,
                                           XElement clientRequest, int sequenceId, int executedMethods, int totalMethods)
            : base(xmlRequest, clientRequest, sequenceId)
        {
            _parentService = parentService;
            ExecutedFunctions = executedMethods;
            _totalFunctions = totalMethods;
            _jobName = jobName;
        }

        /// <summary>
        /// The actual processing implementation so that the surrounding thread logic is in a common place
        /// </summary>
        public override void DoJob()
        {
            Thread.CurrentThread.CurrentCulture = Culture;
            Thread.CurrentThread.CurrentUICulture = UiCulture;

            // make sure there's a return element just in case we need it below.
            InitReturnElement();
            var xMethod = RequestElement.Element("Method");
            // Without a Method element nothing is run and no status is sent.
            if (xMethod == null) return;
            TotalNumberOfProgressSteps = xMethod.Elements().Count();
            if (IsApplicable == false)
            {
                // A skipped request still advances the counter by all its steps; for example, 5
                // already done with 3 steps gives 8 in the single status sent.
                ExecutedFunctions += TotalNumberOfProgressSteps;
                _parentService.NotifyStatus(_jobName, "Executing", xMethod.Name.ToString(), ExecutedFunctions, _totalFunctions);
                return;
            }

            var hm = new MethodHandler(ClientRequestElement);
            object retVal = null;
            try
            {
                // GlobalLog.Error is static and shared. It is cleared before the loop and after
                // every step, so each check sees only that step's errors.
                GlobalLog.Error = false;
                foreach (var x in xMethod.Elements())
                {
                    retVal = hm.ExecuteMethod(x);
                    // A null result is reported, but the loop goes on to the status and the
                    // remaining checks.
                    if (retVal == null)
                    {
                        _parentService.NotifyError(string.Format("Error encountered running {0}\r\n hm.ExecuteMethod return null", x.Name),
                            "RunBroker", string.Empty, string.Empty, "ConfigurationManagerRequest");
                    }

                    // The pre-increment means the status already counts this step, even if the
                    // step then fails.
                    if (x.Attribute("UIName") != null)
                        _parentService.NotifyStatus(_jobName, x.Attribute("UIName").Value, string.Empty, ++ExecutedFunctions, _totalFunctions);
                    else
                        _parentService.NotifyStatus(_jobName, x.Name.ToString(), string.Empty, ++ExecutedFunctions, _totalFunctions);

                    var e = GlobalLog.Error;
                    GlobalLog.Error = false;
                    // On error the remaining steps are not run, and ExecutedFunctions stays at
                    // this step.
                    if (e)
                    {
                        var sClientRequestFilename = ClientRequestElement.Attribute("FileName") != null
                                                         ? ClientRequestElement.Attribute("FileName").Value
                                                         : "(cannot determine broker)";
                        string s = String.Format("Request: {0}\tfail at function call: {1}\tin broker: {2}", Name, x.Name,
                                                 sClientRequestFilename);
                        _parentService.NotifyError(s, _jobName, string.Empty, string.Empty, "ConfigurationManagerRequest");
                        return;
                    }

                    // When this attribute is present, the false check below is not applied, even
                    // if the key is empty and nothing is stored.
                    if (x.Attribute("SetReturnProperty") != null)
                    {
                        var key = x.Attribute("SetReturnProperty").Value;
                        if (!string.IsNullOrEmpty(key))
                        {
                            // set the value so that it can be used for future calls
                            SetGlobalProperty(key, retVal);
                            // also update the ClientRequest element so it is preserved between TestInstall and RunBroker calls
                            hm.UpdateGlobalVariable(key, retVal);
                        }
                    }
                    // keep for backward compatability
                    else if (retVal is Boolean && false == (bool)retVal)
                    {
                        // Reached only when the step returned false and had no SetReturnProperty
                        // attribute.
                        var sClientRequestFilename = ClientRequestElement.Attribute("FileName") != null
                                                         ? ClientRequestElement.Attribute("FileName").Value
                                                         : "(cannot determine broker)";
                        string s = String.Format("Request: {0} fail at function call: {1} in broker: {2}", Name, x.Name,
                                                 sClientRequestFilename);
                        _parentService.NotifyError(s, "RunBroker", string.Empty, string.Empty, "ConfigurationManagerRequest");
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception ends the loop without NotifyError; the failure appears only in the
                // log and the return element.
                GlobalLog.Log(GlobalLog.LogLevel.Warning, string.Format("Exception in {0}: \r\n{1}", Name, ex.Message), RequestElement);
                SetReturnElementFail("Exception encountered during processing", null);
            }
        }
    }
}
