namespace ValreNex.Utilities
{
	using System;

	/// <summary>
	/// Attribute used to associate a string constant with key used in the app.config file
	/// (or .settings file for user settings).
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class ConfigurationKeyAttribute : Attribute
	{
		/// <summary>
		/// Shown in place of a missing key name. The next constant is shown for a missing range,
		/// units or default value.
		/// </summary>
		private const string c_EmptyKeyNameValue = "<unknown>";
		private const string c_EmptyDocumentationValue = "<not specified>";

		private string m_KeyName;
		private string m_Description;
		/// <summary>
		/// Stays at the enum's default value unless a constructor that takes a type is used.
		/// </summary>
		private ConfigurationKeyType m_Type;
		private string m_Range;
		private string m_Units;
		private object m_DefaultValue;

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ConfigurationKeyAttribute"/> class.
		/// </summary>
		/// <param name="keyName">Name of the key.</param>
		/// <param name="description">The description.</param>
		public ConfigurationKeyAttribute(string keyName, string description)
		{
			m_KeyName = keyName;
			m_Description = description;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ConfigurationKeyAttribute"/> class.
		/// </summary>
		/// <param name="keyName">Name of the key.</param>
		/// <param name="description">The description.</param>
		/// <param name="type">The type.</param>
		public ConfigurationKeyAttribute(string keyName, string description, ConfigurationKeyType type)
			: this(keyName, description)
		{
			m_Type = type;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ConfigurationKeyAttribute"/> class.
		/// </summary>
		/// <param name="keyName">Name of the key.</param>
		/// <param name="description">The description.</param>
		/// <param name="type">The type.</param>
		/// <param name="defaultValue">The default value.</param>
		public ConfigurationKeyAttribute(string keyName, string description, ConfigurationKeyType type, object defaultValue)
			: this(keyName, description, type)
		{
			m_DefaultValue = defaultValue;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ConfigurationKeyAttribute"/> class.
		/// </summary>
		/// <param name="keyName">Name of the key.</param>
		/// <param name="description">The description.</param>
		/// <param name="type">The type.</param>
		/// <param name="units">The units.</param>
		public ConfigurationKeyAttribute(string keyName, string description, ConfigurationKeyType type, string units)
			: this(keyName, description, type)
		{
			// A string passed as the fourth argument binds to this units overload, not to the one
			// taking an object default. Likewise a string fifth argument binds to range. A string
			// default therefore needs the three- or six-argument constructor.
			m_Units = units;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ConfigurationKeyAttribute"/> class.
		/// </summary>
		/// <param name="keyName">Name of the key.</param>
		/// <param name="description">The description.</param>
		/// <param name="type">The type.</param>
		/// <param name="units">The units.</param>
		/// <param name="range">The range.</param>
		public ConfigurationKeyAttribute(string keyName, string description, ConfigurationKeyType type, string units, string range)
			: this(keyName, description, type, units)
		{
			m_Range = range;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ConfigurationKeyAttribute"/> class.
		/// </summary>
		/// <param name="keyName">Name of the key.</param>
		/// <param name="description">The description.</param>
		/// <param name="defaultValue">The default value.</param>
		public ConfigurationKeyAttribute(string keyName, string description, object defaultValue)
			: this(keyName, description)
		{
			m_DefaultValue = defaultValue;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ConfigurationKeyAttribute"/> class.
		/// </summary>
		/// <param name="keyName">Name of the key.</param>
		/// <param name="description">The description.</param>
		/// <param name="type">The type.</param>
		/// <param name="units">The units.</param>
		/// <param name="defaultValue">The default value.</param>
		public ConfigurationKeyAttribute(string keyName, string description, ConfigurationKeyType type, string units, object defaultValue)
			: this(keyName, description, type, units)
		{
			m_DefaultValue = defaultValue;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ConfigurationKeyAttribute"/> class.
		/// </summary>
		/// <param name="keyName">Name of the key.</param>
		/// <param name="description">The description.</param>
		/// <param name="type">The type.</param>
		/// <param name="units">The units.</param>
		/// <param name="range">The range.</param>
		/// <param name="defaultValue">The default value.</param>
		public ConfigurationKeyAttribute(string keyName, string description, ConfigurationKeyType type, string units, string range, object defaultValue)
			: this(keyName, description, type, units, defaultValue)
		{
			m_Range = range;
		}
		#endregion

		//--------------------------------------------------------

		#region Properties
		/// <summary>
		/// The name of the key.
		/// </summary>
		public string KeyName
		{
			get
			{
				string keyName = GetStandardValueIfNull(m_KeyName, c_EmptyKeyNameValue);
				return keyName;
			}
		}

		/// <summary>
		/// A desctiption and usage of the key.
		/// </summary>
		public string Description
		{
			get
			{
				// This is the only text property without a fallback, so a null description prints
				// blank in ToString.
				return m_Description;
			}
		}

		/// <summary>
		/// The type of the value that should be associated with the key.
		/// </summary>
		public ConfigurationKeyType Type
		{
			get
			{
				return m_Type;
			}
		}

		/// <summary>
		/// The range inclusively from the minimum to maximum value allowed for the value associate
		/// with the key.  This only applies to certain value types.
		/// </summary>
		public string Range
		{
			get
			{
				string range = GetStandardValueIfNull(m_Range);
				return range;
			}
		}

		/// <summary>
		/// The units to apply to the value associated with the key.
		/// </summary>
		public string Units
		{
			get
			{
				string units = GetStandardValueIfNull(m_Units);
				return units;
			}
		}

		/// <summary>
		/// The default value if nothing has been specified for the key.
		/// </summary>
		public string DefaultValue
		{
			get
			{
				// Any default object is shown through its ToString, so a boxed int 60 appears as
				// "60".
				string defaultValue = GetStandardValueIfNull(m_DefaultValue);
				return defaultValue;
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			string[] propertyNames;
			object[] propertyValues;
			this.FillConfigurationEntryInfo(out propertyNames, out propertyValues);

			// The widest name is "Default Value" (13 characters). Every name is padded to 13 so
			// the values line up in one column.
			int propertyNameWidth = 0;
			foreach (string name in propertyNames)
			{
				if (name.Length > propertyNameWidth)
				{
					propertyNameWidth = name.Length;
				}
			}

			string summary = "App.Config Entry Information\n";

			for (int i = 0; i < propertyNames.Length; i++)
			{
				// Example: a tab, "Units" padded to 13 characters, ": seconds", then a newline.
				string line = string.Format("\t{0}: {1}\n", propertyNames[i].PadRight(propertyNameWidth), propertyValues[i]);
				summary = summary + line;
			}

			return summary;
		}

		/// <summary>
		/// Fills the configuration entry info.
		/// </summary>
		/// <param name="properties">The properties.</param>
		/// <param name="values">The values.</param>
		public void FillConfigurationEntryInfo(out string[] properties, out object[] values)
		{
			// The two arrays are parallel. A property added to one must go at the same index in
			// the other, or ToString pairs names with the wrong values.
			properties = new string[]
						  {
							  "Key Name", "Description", "Type", "Units", "Range", "Default Value",
						  };

			values = new object[]
						  {
							  this.KeyName, this.Description, this.Type, this.Units, this.Range, this.DefaultValue,
						  };
		}

		private string GetStandardValueIfNull(object obj)
		{
			return GetStandardValueIfNull(obj, c_EmptyDocumentationValue);
		}

		private string GetStandardValueIfNull(object obj, string standardValue)
		{
			string retVal = obj != null ? obj.ToString() : standardValue;
			return retVal;
		}
		#endregion
	}
}
