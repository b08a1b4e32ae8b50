/*
 * Builds business-layer implementations from type names stored in application settings. Each
 * factory reads its setting, resolves it with Type.GetType, creates an instance through the
 * parameterless constructor and casts it with as. None of them reads its useCase argument. An
 * unresolved name makes Type.GetType return null and CreateInstance throw ArgumentNullException; a
 * type that does not implement the interface yields null.
 */
using System;
using ConfigurationManager.Framework.SharedTypes.Interfaces;
using ConfigurationManager.Framework.SharedTypes.Enums;
using System.Configuration;
using ConfigurationManager.Properties;

namespace ConfigurationManager.ProductActivator
{
    internal static class ProductActivator
    {
        public static IConfigurationManager GetConfigurationManager(ConfigurationManagerUseCases useCase)
        {
            string typeName = Settings.Default.BusinessCore;
            // Outside the calling assembly and mscorlib, the setting must hold an
            // assembly-qualified name for this to resolve.
            Type type = Type.GetType(typeName);
            object manager = Activator.CreateInstance(type);
            return manager as IConfigurationManager;
        }
        public static IAttachment GetAttachmentImplementation(ConfigurationManagerUseCases useCase)
        {
            string typeName = Settings.Default.BusinessAttachment;
            Type type = Type.GetType(typeName);
            object attachment = Activator.CreateInstance(type);
            return attachment as IAttachment;
        }
        public static INotes GetNotesImplementation(ConfigurationManagerUseCases useCase)
        {
            string typeName = Settings.Default.BusinessNotes;
            Type type = Type.GetType(typeName);
            object notes = Activator.CreateInstance(type);
            return notes as INotes;
        }

        public static IUpgradeAdvisor GetUpgradeAdisor(ConfigurationManagerUseCases useCase)
        {
            string typeName = Settings.Default.BusinessUpgradeAdvisor;
            Type type = Type.GetType(typeName);
            object notes = Activator.CreateInstance(type);
            return notes as IUpgradeAdvisor;
        }

        public static IProductSystemStatus GetSystemStatus(ConfigurationManagerUseCases useCase)
        {
            string typeName = Settings.Default.BusinessSystemStatus;
            Type type = Type.GetType(typeName);
            object notes = Activator.CreateInstance(type);
            return notes as IProductSystemStatus;
        }
    }
}
