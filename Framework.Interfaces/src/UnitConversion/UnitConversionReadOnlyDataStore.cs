using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Framework.Interfaces.UnitConversion
{
    /// <summary>
    /// A unit conversion data store that reads data out of a flat list.
    /// </summary>
    [DataContract(Name = "UnitConversionReadOnlyDataStore", Namespace = "http://vendor.example/power/services/2012/01/UnitConversion")]
    [Serializable]
    public class UnitConversionReadOnlyDataStore : IUnitConversionDataStoreRead
    {
        /// <summary>
        /// Keeps the caller's sets by reference without copying them, so later changes to those
        /// sets show through every query. Unit and UnitConversionEntry don't override Equals, so
        /// each set removes duplicates by reference only.
        /// </summary>
        public UnitConversionReadOnlyDataStore(HashSet<Unit> units, HashSet<UnitConversionEntry> unitConversionEntries)
        {
            _units = units;
            _unitConversionEntries = unitConversionEntries;
        }

        /// <summary>
        /// Gets the <see cref="Unit"/> corresponding the the given ID
        /// </summary>
        /// <param name="unitId">the Id of the unit to pull</param>
        /// <returns>the <see cref="Unit"/> that matches the given ID</returns>
        public Unit GetUnitById(int unitId)
        {
            // Null when no unit has the id; throws InvalidOperationException when more than one
            // does.
            return _units.SingleOrDefault(u => u.UnitId == unitId);
        }

        /// <summary>
        /// Gets all the units in the system
        /// </summary>
        /// <returns>an enumeration of <see cref="Unit"/>s</returns>
        public IEnumerable<Unit> GetAllUnits()
        {
            return _units.ToList();
        }

        /// <summary>
        /// Gets all <see cref="UnitConversionEntry"/>s with the given input unit id
        /// </summary>
        /// <param name="unitId">the id of the unit used for input for the conversion</param>
        /// <returns>an enumeration of <see cref="UnitConversionEntry"/></returns>
        public IEnumerable<UnitConversionEntry> GetConversionsByInputUnitId(int unitId)
        {
            // Deferred: the filter runs against the live set each time the result is enumerated.
            return _unitConversionEntries.Where(uc => uc.InputUnitId == unitId);
        }

        /// <summary>
        /// Gets all the <see cref="UnitConversionEntry"/>s in the repository
        /// </summary>
        /// <returns>an enumeration of <see cref="UnitConversionEntry"/></returns>
        public IEnumerable<UnitConversionEntry> GetAllConversions()
        {
            return _unitConversionEntries.ToList();
        }

        /// <summary>
        /// DataContractSerializer fills these fields directly and never runs the constructor.
        /// </summary>
        [DataMember(Name = "_units", Order = 0)]
        private readonly HashSet<Unit> _units;
        [DataMember(Name = "_unitConversionEntries", Order = 0)]
        private readonly HashSet<UnitConversionEntry> _unitConversionEntries;
    }
}
