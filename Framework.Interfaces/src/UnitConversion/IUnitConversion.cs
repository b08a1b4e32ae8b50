/*
 * Declares unit management and conversion: creating and deleting units and the conversions between
 * them, checking whether two unit ids convert, converting single values, time-value collections or
 * transport data by topic, and listing units and conversions.
 */
using Framework.Interfaces.CommonDataStructures;

using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Framework.Interfaces.UnitConversion
{
    /// <summary>
    /// Defines a unit conversion component interface.
    /// </summary>
    public interface IUnitConversion
    {
        int CreateUnit( int baseUnitId, string name, string description );

        /// <summary>
        /// Unlike the overload above, this one also takes the unit id from the caller.
        /// </summary>
        int CreateUnit( int unitId, int baseUnitId, string name, string description );

        void DeleteUnit( int unitId );

        void DeleteUnit( string name );

        void CreateConversion( int fromUnitId, int toUnitId, ConversionDefinition conversionDefinition );

        void DeleteConversion( int fromUnitId, int toUnitId );

        /// <summary>
        /// Lets a caller test a unit pair before calling Convert.
        /// </summary>
        bool CanConvert( int fromUnitId, int toUnitId );

        double Convert( double value, int fromUnitId, int toUnitId );

        object Convert( object value, int fromUnitId, int toUnitId );

        void Convert( Collection<TimeValuePair> values, int fromUnitId, int toUnitId );

        void Convert( TransportDataObject transportData, TopicConversion[] topicConversions );

        Unit GetUnit( int unitId );

        IEnumerable<Unit> GetAllUnits();

        IEnumerable<UnitConversionEntry> GetAllConversions();

        IEnumerable<Unit> GetUnitsCompatibleWithUnit( int unitId );
    } // interface IUnitConversion
} // namespace Framework.Interfaces.UnitConversion
