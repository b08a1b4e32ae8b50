/*
 * Declares an enumerable set of named time dimensions that can be looked up by dimension name or
 * by a value that one dimension holds.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Framework.Interfaces.Time
{
    /// <summary>
    /// The suppression lets the type implement IEnumerable without the Collection suffix the naming
    /// rule expects.
    /// </summary>
    [SuppressMessage( "Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix" )]
    public interface IIntervalTimeDimensionSet : IEnumerable<IIntervalTimeDimension>
    {
        IIntervalTimeDimension this[ string timeDimensionName ] { get; }

        bool ContainsDimension( string timeDimensionName );

        bool ContainsDimensionWithAnchorStatus( string timeDimensionName, bool soughtAnchorStatus );

        bool ContainsDimensionValue( string dimensionValueName );

        IIntervalTimeDimension DimensionWithValue( string dimensionValueName );

        void Add( string key, IIntervalTimeDimension value );
    } // interface IIntervalTimeDimensionSet
} // namespace Framework.Interfaces.Time
