using System.Collections.Generic;

namespace Framework.Interfaces.UnitConversion
{
    /// <summary>
    /// Holds the Algorithms and parameters necessary to perform a unit conversions
    /// </summary>
    public class ConversionDefinition
    {
        private readonly ICollection<string> _parameters = new List<string>();
        public bool IsCustomConversion { get; set; }
        public string ConversionAlgorithm { get; set; }
        public double Scale { get; set; }
        public double Offset { get; set; }
        public ICollection<string> Parameters { get { return _parameters; } }
    }
}
