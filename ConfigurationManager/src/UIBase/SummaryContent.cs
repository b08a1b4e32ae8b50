/*
 * A choice between two sources for summary content, System or Archive, with System first as value
 * 0.
 */
using System.Windows.Controls;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Interfaces;
using ConfigurationManager.Utilities;
using ConfigurationManager.UIBase;

namespace ConfigurationManager.UIBase
{
    public enum SummaryContent
    {
        System,
        Archive
    }
}
