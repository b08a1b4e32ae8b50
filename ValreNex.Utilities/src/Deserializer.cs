namespace ValreNex.Utilities
{
	using System;
	using System.Runtime.Serialization;

	/// <summary>
	/// Provides utility methods for deserializing a complex object.
	/// </summary>
	public class Deserializer
	{
		private readonly SerializationInfo m_info;

		/// <summary>
		/// Constructs a new object and intializes it to use the specified
		/// serialization information.
		/// </summary>
		/// <param name="info">The serialization info object to use when attempting to deserialize
		/// individual pieces of a complex object and specified by name.</param>
		public Deserializer(SerializationInfo info)
		{
			// Rejecting null here lets every getter assume m_info exists. Without this, the
			// catch-all blocks would hide a NullReferenceException and every read would silently
			// return its default.
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			m_info = info;
		}

		/// <summary>
		/// Returns a short specified by name.  If the short cannot be retrieved
		/// then the default value is returned.
		/// </summary>
		/// <param name="name">The name (key) of the short to deserialize.</param>
		/// <param name="defaultShort">The default value to return if the short
		/// cannot be retrieved.</param>
		/// <param name="wasDefaultUsed">Indicates whether the default value was used or
		/// whether the retrieved vale was used.</param>
		/// <returns>The short that was retrieved from the deserialized source.</returns>
		public short GetShort(string name, short defaultShort, out bool wasDefaultUsed)
		{
			// Every getter below follows this pattern. retVal starts as the default and is
			// overwritten only when the read succeeds, so any exception leaves the default in
			// place.
			short retVal = defaultShort;
			try
			{
				// Missing names, a null name and values that cannot convert to Int16 all throw and
				// land in the catch. A stored value of another type goes through the info's
				// converter, so an Int32 40000 overflows and yields the default.
				retVal = (short)m_info.GetInt16(name);
				wasDefaultUsed = false;
			}
			catch
			{
				// Every exception type is swallowed. Callers can detect a failure only through
				// wasDefaultUsed.
				wasDefaultUsed = true;
			}
			return retVal;
		}

		/// <summary>
		/// Returns a short specified by name.  If the short cannot be retrieved
		/// then the default value is returned.
		/// </summary>
		/// <param name="name">The name (key) of the short to deserialize.</param>
		/// <param name="defaultShort">The default value to return if the short
		/// cannot be retrieved.</param>
		/// <returns>The short that was retrieved from the deserialized source, or
		/// the default.</returns>
		public short GetShort(string name, short defaultShort)
		{
			bool wasDefaultUsed;
			// Discards the flag. Use the three-argument form when the caller must know whether the
			// value was present.
			return GetShort(name, defaultShort, out wasDefaultUsed);
		}

		/// <summary>
		/// Returns a integer specified by name.  If the integer cannot be retrieved
		/// then the default value is returned.
		/// </summary>
		/// <param name="name">The name (key) of the integer to deserialize.</param>
		/// <param name="defaultInt">The default value to return if the integer
		/// cannot be retrieved.</param>
		/// <param name="wasDefaultUsed">Indicates whether the default value was used or
		/// whether the retrieved vale was used.</param>
		/// <returns>The integer that was retrieved from the deserialized source.</returns>
		public int GetInt(string name, int defaultInt, out bool wasDefaultUsed)
		{
			int retVal = defaultInt;
			try
			{
				// A stored Int64 that fits in 32 bits converts. 3000000000 overflows, so the
				// default is returned with wasDefaultUsed true.
				retVal = m_info.GetInt32(name);
				wasDefaultUsed = false;
			}
			catch
			{
				wasDefaultUsed = true;
			}
			return retVal;
		}

		/// <summary>
		/// Returns a integer specified by name.  If the integer cannot be retrieved
		/// then the default value is returned.
		/// </summary>
		/// <param name="name">The name (key) of the integer to deserialize.</param>
		/// <param name="defaultInt">The default value to return if the integer
		/// cannot be retrieved.</param>
		/// <returns>The integer that was retrieved from the deserialized source, or
		/// the default.</returns>
		public int GetInt(string name, int defaultInt)
		{
			bool wasDefaultUsed;
			return GetInt(name, defaultInt, out wasDefaultUsed);
		}

		/// <summary>
		/// Returns a integer array specified by name.  If the integer array cannot be retrieved
		/// then the default value is returned.
		/// </summary>
		/// <param name="name">The name (key) of the integer array to deserialize.</param>
		/// <param name="defaultArray">The default value to return if the integer arrau
		/// cannot be retrieved.</param>
		/// <param name="wasDefaultUsed">Indicates whether the default value was used or
		/// whether the retrieved vale was used.</param>
		/// <returns>The integer array that was retrieved from the deserialized source.</returns>
		public int[] GetIntArray(string name, int[] defaultArray, out bool wasDefaultUsed)
		{
			// The default array is returned as the same reference, not a copy. Callers that pass a
			// shared array get that shared array back.
			int[] retVal = defaultArray;
			try
			{
				// Conversion to int[] fails for an array of any other element type, such as
				// long[], and the default is returned.
				retVal = (int[])m_info.GetValue(name, typeof(int[]));
				wasDefaultUsed = false;
			}
			catch
			{
				wasDefaultUsed = true;
			}
			return retVal;
		}

		/// <summary>
		/// Returns a integer array specified by name.  If the integer array cannot be retrieved
		/// then the default value is returned.
		/// </summary>
		/// <param name="name">The name (key) of the integer array to deserialize.</param>
		/// <param name="defaultArray">The default value to return if the integer array
		/// cannot be retrieved.</param>
		/// <returns>The integer array that was retrieved from the deserialized source, or
		/// the default.</returns>
		public int[] GetIntArray(string name, int[] defaultArray)
		{
			bool wasDefaultUsed;
			return GetIntArray(name, defaultArray, out wasDefaultUsed);
		}

		/// <summary>
		/// Returns a 64-bit integer specified by name.  If the 64-bit integer cannot be retrieved
		/// then the default value is returned.
		/// </summary>
		/// <param name="name">The name (key) of the 64-bit integer to deserialize.</param>
		/// <param name="defaultLong">The default value to return if the 64-bit integer
		/// cannot be retrieved.</param>
		/// <param name="wasDefaultUsed">Indicates whether the default value was used or
		/// whether the retrieved vale was used.</param>
		/// <returns>The 64-bit integer that was retrieved from the deserialized source.</returns>
		public long GetLong(string name, long defaultLong, out bool wasDefaultUsed)
		{
			long retVal = defaultLong;
			try
			{
				// Narrower stored integers convert through the info's converter. Text that does
				// not parse as a number yields the default.
				retVal = m_info.GetInt64(name);
				wasDefaultUsed = false;
			}
			catch
			{
				wasDefaultUsed = true;
			}
			return retVal;
		}

		/// <summary>
		/// Returns a 64-bit integer specified by name.  If the 64-bit integer cannot be retrieved
		/// then the default value is returned.
		/// </summary>
		/// <param name="name">The name (key) of the 64-bit integer to deserialize.</param>
		/// <param name="defaultLong">The default value to return if the 64-bit integer
		/// cannot be retrieved.</param>
		/// <returns>The 64-bit integer that was retrieved from the deserialized source, or
		/// the default.</returns>
		public long GetLong(string name, long defaultLong)
		{
			bool wasDefaultUsed;
			return GetLong(name, defaultLong, out wasDefaultUsed);
		}

		/// <summary>
		/// Returns a 64-bit integer array specified by name.  If the 64-bit integer array cannot be retrieved
		/// then the default value is returned.
		/// </summary>
		/// <param name="name">The name (key) of the 64-bit integer array to deserialize.</param>
		/// <param name="defaultArray">The default value to return if the 64-bit integer arrau
		/// cannot be retrieved.</param>
		/// <param name="wasDefaultUsed">Indicates whether the default value was used or
		/// whether the retrieved vale was used.</param>
		/// <returns>The 64-bit integer array that was retrieved from the deserialized source.</returns>
		public long[] GetLongArray(string name, long[] defaultArray, out bool wasDefaultUsed)
		{
			long[] retVal = defaultArray;
			try
			{
				// As with int arrays, the stored element type must be long, or the default comes
				// back.
				retVal = (long[])m_info.GetValue(name, typeof(long[]));
				wasDefaultUsed = false;
			}
			catch
			{
				wasDefaultUsed = true;
			}
			return retVal;
		}

		/// <summary>
		/// Returns a 64-bit integer array specified by name.  If the 64-bit integer array cannot be retrieved
		/// then the default value is returned.
		/// </summary>
		/// <param name="name">The name (key) of the 64-bit integer array to deserialize.</param>
		/// <param name="defaultArray">The default value to return if the 64-bit integer array
		/// cannot be retrieved.</param>
		/// <returns>The 64-bit integer array that was retrieved from the deserialized source, or
		/// the default.</returns>
		public long[] GetLongArray(string name, long[] defaultArray)
		{
			bool wasDefaultUsed;
			return GetLongArray(name, defaultArray, out wasDefaultUsed);
		}

		/// <summary>
		/// Returns a string specified by name.  If the string cannot be retrieved
		/// then the default value is returned.
		/// </summary>
		/// <param name="name">The name (key) of the string to deserialize.</param>
		/// <param name="defaultString">The default value to return if the string
		/// cannot be retrieved.</param>
		/// <param name="wasDefaultUsed">Indicates whether the default value was used or
		/// whether the retrieved vale was used.</param>
		/// <returns>The string that was retrieved from the deserialized source.</returns>
		public string GetString(string name, string defaultString, out bool wasDefaultUsed)
		{
			string retVal = defaultString;
			try
			{
				// A stored non-string value goes through the info's converter, so a stored Int32 7
				// comes back as "7".
				retVal = m_info.GetString(name);
				wasDefaultUsed = false;
			}
			catch
			{
				wasDefaultUsed = true;
			}
			return retVal;
		}

		/// <summary>
		/// Returns a string specified by name.  If the string cannot be retrieved
		/// then the default value is returned.
		/// </summary>
		/// <param name="name">The name (key) of the string to deserialize.</param>
		/// <param name="defaultString">The default value to return if the string
		/// cannot be retrieved.</param>
		/// <returns>The string that was retrieved from the deserialized source, or
		/// the default.</returns>
		public string GetString(string name, string defaultString)
		{
			bool wasDefaultUsed;
			return GetString(name, defaultString, out wasDefaultUsed);
		}

		/// <summary>
		/// Returns a float specified by name.  If the float cannot be retrieved
		/// then the default value is returned.
		/// </summary>
		/// <param name="name">The name (key) of the float to deserialize.</param>
		/// <param name="defaultFloat">The default value to return if the float
		/// cannot be retrieved.</param>
		/// <param name="wasDefaultUsed">Indicates whether the default value was used or
		/// whether the retrieved vale was used.</param>
		/// <returns>The float that was retrieved from the deserialized source.</returns>
		public float GetFloat(string name, float defaultFloat, out bool wasDefaultUsed)
		{
			float retVal = defaultFloat;
			try
			{
				// A stored Double converts to float and may lose precision.
				retVal = m_info.GetSingle(name);
				wasDefaultUsed = false;
			}
			catch
			{
				wasDefaultUsed = true;
			}
			return retVal;
		}

		/// <summary>
		/// Returns a float specified by name.  If the float cannot be retrieved
		/// then the default value is returned.
		/// </summary>
		/// <param name="name">The name (key) of the float to deserialize.</param>
		/// <param name="defaultFloat">The default value to return if the float
		/// cannot be retrieved.</param>
		/// <returns>The float that was retrieved from the deserialized source, or
		/// the default.</returns>
		public float GetFloat(string name, float defaultFloat)
		{
			bool wasDefaultUsed;
			return GetFloat(name, defaultFloat, out wasDefaultUsed);
		}

		/// <summary>
		/// Returns a double specified by name.  If the double cannot be retrieved
		/// then the default value is returned.
		/// </summary>
		/// <param name="name">The name (key) of the double to deserialize.</param>
		/// <param name="defaultDouble">The default value to return if the double
		/// cannot be retrieved.</param>
		/// <param name="wasDefaultUsed">Indicates whether the default value was used or
		/// whether the retrieved vale was used.</param>
		/// <returns>The double that was retrieved from the deserialized source.</returns>
		public double GetDouble(string name, double defaultDouble, out bool wasDefaultUsed)
		{
			double retVal = defaultDouble;
			try
			{
				retVal = m_info.GetDouble(name);
				wasDefaultUsed = false;
			}
			catch
			{
				wasDefaultUsed = true;
			}
			return retVal;
		}

		/// <summary>
		/// Returns a double specified by name.  If the double cannot be retrieved
		/// then the default value is returned.
		/// </summary>
		/// <param name="name">The name (key) of the double to deserialize.</param>
		/// <param name="defaultDouble">The default value to return if the double
		/// cannot be retrieved.</param>
		/// <returns>The double that was retrieved from the deserialized source, or
		/// the default.</returns>
		public double GetDouble(string name, double defaultDouble)
		{
			bool wasDefaultUsed;
			return GetDouble(name, defaultDouble, out wasDefaultUsed);
		}

		/// <summary>
		/// Returns a boolean specified by name.  If the boolean cannot be retrieved
		/// then the default value is returned.
		/// </summary>
		/// <param name="name">The name (key) of the boolean to deserialize.</param>
		/// <param name="defaultBool">The default value to return if the boolean
		/// cannot be retrieved.</param>
		/// <param name="wasDefaultUsed">Indicates whether the default value was used or
		/// whether the retrieved vale was used.</param>
		/// <returns>The boolean that was retrieved from the deserialized source.</returns>
		public bool GetBoolean(string name, bool defaultBool, out bool wasDefaultUsed)
		{
			bool retVal = defaultBool;
			try
			{
				// Stored text "True" or "False" converts. Text such as "yes" fails, and the
				// default is used.
				retVal = m_info.GetBoolean(name);
				wasDefaultUsed = false;
			}
			catch
			{
				wasDefaultUsed = true;
			}
			return retVal;
		}

		/// <summary>
		/// Returns a boolean specified by name.  If the boolean cannot be retrieved
		/// then the default value is returned.
		/// </summary>
		/// <param name="name">The name (key) of the boolean to deserialize.</param>
		/// <param name="defaultBool">The default value to return if the boolean cannot be retrieved.</param>
		/// <returns>The boolean that was retrieved from the deserialized source, or
		/// the default.</returns>
		public bool GetBoolean(string name, bool defaultBool)
		{
			bool wasDefaultUsed;
			return GetBoolean(name, defaultBool, out wasDefaultUsed);
		}

		/// <summary>
		/// Returns an object specified by name.  If the object cannot be retrieved
		/// then the default value is returned.
		/// </summary>
		/// <param name="name">The name (key) of the object to deserialize.</param>
		/// <param name="type">The desired type of the object to deserialize.</param>
		/// <param name="defaultObject">The default object to return if the object
		/// cannot be retrieved.</param>
		/// <param name="wasDefaultUsed">Indicates whether the default value was used or
		/// whether the retrieved vale was used.</param>
		/// <returns>The object that was retrieved from the deserialized source.</returns>
		public object GetValue(string name, Type type, object defaultObject, out bool wasDefaultUsed)
		{
			// If defaultObject is null, a failed read returns null with wasDefaultUsed true.
			object retVal = defaultObject;
			try
			{
				// The result is typed object. The caller's own cast runs outside this catch, so a
				// wrong type still throws there.
				retVal = m_info.GetValue(name, type);
				wasDefaultUsed = false;
			}
			catch
			{
				wasDefaultUsed = true;
			}
			return retVal;
		}

		/// <summary>
		/// Returns an object specified by name.  If the object cannot be retrieved
		/// then the default value is returned.
		/// </summary>
		/// <param name="name">The name (key) of the object to deserialize.</param>
		/// <param name="type">The desired type of the object to deserialize.</param>
		/// <param name="defaultObject">The default object to return if the object
		/// cannot be retrieved.</param>
		/// <returns>The object that was retrieved from the deserialized source, or
		/// the default.</returns>
		public object GetValue(string name, Type type, object defaultObject)
		{
			bool wasDefaultUsed;
			return GetValue(name, type, defaultObject, out wasDefaultUsed);
		}
	}
}
