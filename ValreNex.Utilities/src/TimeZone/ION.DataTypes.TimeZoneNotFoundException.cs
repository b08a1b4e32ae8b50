using System;

namespace ValreNex.Utilities.TimeZone
{
   /// <summary>
   /// Represents the time zone not found exception.
   /// </summary>
   public class TimeZoneNotFoundException : ApplicationException
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="T:TimeZoneNotFoundException"/> class.
      /// </summary>
      public TimeZoneNotFoundException(string message)
         : base(message)
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="T:TimeZoneNotFoundException"/> class.
      /// </summary>
      public TimeZoneNotFoundException(string message, Exception innerException)
         : base(message, innerException)
      {
      }
   }
}
