/*
 * Chooses a row template from a SystemStatusModel's ExpectedValue, ignoring case. "Passed" selects
 * PassTemplate, "Failed" selects FailTemplate, and any other text, including empty or null,
 * selects NATemplate. An item that isn't a SystemStatusModel gets null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ConfigurationManager.Model;

namespace ConfigurationManager.Helper;

internal class PassOrFailTemplateSelector : DataTemplateSelector
{
    /// <summary>
    /// These templates are assigned from XAML. If one is left unset, its case returns null.
    /// </summary>
    public DataTemplate PassTemplate { get; set; }
    public DataTemplate FailTemplate { get; set; }
    public DataTemplate NATemplate { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        SystemStatusModel m = item as SystemStatusModel;

        if (m != null)
        {
            if (!string.IsNullOrEmpty(m.ExpectedValue))
            {
                var expectedValue = Convert.ToString(m.ExpectedValue);
                if (expectedValue.Equals("Passed", StringComparison.OrdinalIgnoreCase)) // checked for an expected passed
                {
                    return PassTemplate;
                }

                if (expectedValue.Equals("Failed", StringComparison.OrdinalIgnoreCase)) // checked for an expected failure
                {
                    return FailTemplate;
                }
                
                return NATemplate; // any other values or word indicates N/A
            }
            return NATemplate; // blank or Null values indicate N/A
        }

        return null;
    }
}
