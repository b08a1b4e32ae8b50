using System.Collections.Generic;

namespace Framework.Interfaces.UnitConversion
{
    /// <summary>
    /// Defines a unit conversion data store repository read interface.
    /// </summary>
    public interface IUnitConversionDataStoreRead
    {
        Unit GetUnitById( int unitId );
        IEnumerable<Unit> GetAllUnits();
        /// <summary>
        /// Returns only conversions whose input unit is unitId, a subset of GetAllConversions.
        /// </summary>
        IEnumerable<UnitConversionEntry> GetConversionsByInputUnitId( int unitId );
        IEnumerable<UnitConversionEntry> GetAllConversions();
    } // interface IUnitConversionDataStoreRead
} // namespace Framework.Interfaces.UnitConversion
