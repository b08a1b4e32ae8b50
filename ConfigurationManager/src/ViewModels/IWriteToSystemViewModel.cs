/*
 * Declares what the write-to-system view model offers: the invariant components, writing the
 * configuration with cancellation and a completion callback, and the source and target system
 * versions as strings.
 */
using System;
using System.ComponentModel;
using System.Threading;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using Component = ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel.Component;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Interfaces;
using ConfigurationManager.Utilities;
using ConfigurationManager.UIBase;
using ConfigurationManager.Controller;
using ConfigurationManager.Model;

namespace ConfigurationManager.ViewModels
{
    public interface IWriteToSystemViewModel
    { 
        ComponentCollection<Component> InvariantComponents { get; }

        /// <summary>
        /// Takes a token source for cancellation and an Action for the caller to run once the write
        /// ends.
        /// </summary>
        void WriteConfiguration(CancellationTokenSource cts, Action callback);

        String GetSourceSystemVersion();

        String GetTargetSystemVersion();
    }
}
