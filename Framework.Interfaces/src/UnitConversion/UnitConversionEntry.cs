using System;
using System.Runtime.Serialization;

namespace Framework.Interfaces.UnitConversion
{
    /// <summary>
    /// Represents an entry in the Unit Conversion Table
    /// </summary>
    [DataContract(Name = "UnitConversionEntry", Namespace = "http://vendor.example/power/services/2012/01/UnitConversion")]
    [Serializable]
    public class UnitConversionEntry
    {
        /// <summary>
        /// Gets or sets the id of the unit conversion.
        /// </summary>
        [DataMember(Name = "UnitConversionId", Order = 0)]
        public virtual int UnitConversionId { get; set; }

        /// <summary>
        /// Gets or sets the input unit id.
        /// </summary>
        [DataMember(Name = "InputUnitId", Order = 0)]
        public virtual int InputUnitId { get; set; }

        /// <summary>
        /// Gets or sets the output unit id.
        /// </summary>
        [DataMember(Name = "OutputUnitId", Order = 0)]
        public virtual int OutputUnitId { get; set; }

        /// <summary>
        /// Gets or sets the bit that determines if the conversion algorithm should be used.  
        /// </summary>
        /// <remarks>
        ///     When the conversion is custom, Multiplier/Offset are NOT used, and ConversionAlgorihtm
        ///     or ConversionAlgorithmChecksum are to be used.
        /// </remarks>
        [DataMember(Name = "IsCustomConversionAlgorithm", Order = 0)]
        public virtual bool IsCustomConversionAlgorithm { get; set; }

        /// <summary>
        /// Gets or sets the conversion algorithm.  This is only used when IsCustomConversion bit is set
        /// </summary>
        [DataMember(Name = "ConversionAlgorithm", Order = 0)]
        public virtual string ConversionAlgorithm { get; set; }

        /// <summary>
        /// Gets or sets the conversion algorithm checksum.  This is only used wen the IsCustomConversion
        /// bit is set
        /// </summary>
        [DataMember(Name = "ConversionAlgorithmChecksum", Order = 0)]
        public virtual string ConversionAlgorithmChecksum { get; set; }

        /// <summary>
        /// Gets or sets the Multipliers.  Output = (input * Multiplier) + Offsets
        /// </summary>
        [DataMember(Name = "Multiplier", Order = 0)]
        public virtual double? Multiplier { get; set; }

        /// <summary>
        /// Gets or sets the Offsets.Output = (input * Multiplier) + Offsets
        /// </summary>
        [DataMember(Name = "Offset", Order = 0)]
        public virtual double? Offset { get; set; }

        /// <summary>
        /// Gets or sets the parameters.  These are to be used with the algorithm checksum to ensure that
        /// the parameters have not been changed from their initial proper values.
        /// </summary>
        [DataMember(Name = "Parameters", Order = 0)]
        public virtual string Parameters { get; set; }

        /// <summary>
        /// Gets or sets the Data Type.
        /// </summary>
        [DataMember(Name = "DataType", Order = 0)]
        public virtual int? DataType { get; set; }
    }
}
