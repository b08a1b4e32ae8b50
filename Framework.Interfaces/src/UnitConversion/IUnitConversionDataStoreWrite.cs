namespace Framework.Interfaces.UnitConversion
{
    /// <summary>
    /// Defines a unit conversion data store repository read/write interface.
    /// </summary>
    public interface IUnitConversionDataStoreWrite
    {
        /// <summary>
        /// AddUnit returns a Unit rather than void, so callers should use the returned instance,
        /// not the one passed in.
        /// </summary>
        Unit AddUnit( Unit unit );
        void Commit();
        void DeleteUnit( int unitId );
        void DeleteUnit( string name );
        void AddUnitConversion( UnitConversionEntry conversionDefinition );
        void DeleteUnitConversion( int fromUnitId, int toUnitId );
    } // interface IUnitConversionDataStoreWrite
} // namespace Framework.Interfaces.UnitConversion
