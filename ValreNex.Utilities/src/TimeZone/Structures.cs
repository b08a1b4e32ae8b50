using System;
using System.Runtime.InteropServices;

namespace ValreNex.Utilities.TimeZone
{
	//Used to mark the result of GetTimeZoneInformation
	internal enum TimeZoneID
	{
		Unknown    = 0,
		Standard   = 1,
		Daylight   = 2,
		Invalid    = -1
	};

	// Win32 TIME_ZONE_INFORMATION
	// Maintains a record of a time zone and its bias values
	[StructLayout(LayoutKind.Sequential, Pack=2 )]
	internal struct TZI
	{
		/// <summary>
		/// Field order and Pack=2 fix the native layout, so reordering or adding fields breaks it.
		/// </summary>
		public int Bias;
		public int StandardBias;
		public int DaylightBias;
		public SystemTime StandardDate;
		public SystemTime DaylightDate;
	}

}
