using System;
using System.Diagnostics;
using System.Resources;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing;

namespace ValreNex.Internationalization.Interfaces
{
    /// <summary>
    /// ResourceManagerBase is an implementation of the abstract class ResourceManager.
    /// When implemented, one will get the benefit of the .NET managed Resource methods.  
    /// Overrides one of the most important method GetString and modified it to return a 
    /// default value in case of an error (instead of returning a null) as well as log it 
    /// to the Windows Event Log.
    /// </summary>
    [Obsolete("You should no longer access resources using this assembly")]
    public abstract class ResourceManagerBase : ResourceManager
    {
        #region Constants
        /// <summary>
        /// Object lookups that miss return null so the icon and image helpers can substitute a
        /// default. String lookups that miss return "N/A".
        /// </summary>
        private const string c_NoValueObject = null;
        private const string c_NoValueString = "N/A";
        private const string c_NoResourceLog =
        "Resource string key: {0} does not exist in file {1} or any fallback file.";
        #endregion

        #region Abstract Methods
        /// <summary>
        ///When implemented, this method returns a Resource FileName depending on the container. 
        /// </summary>
        /// <returns></returns>
        public abstract string GetResourceFileName();
        #endregion

        #region Overriden Methods
        /// <summary>
        /// Method to be retired.  Kept for backward compatibility
        /// </summary>
        /// <param name="StringKey"></param>
        /// <returns></returns>
        public override string GetString(string StringKey)
        {
            // The success flag is discarded, so callers of this overload cannot tell a stored
            // "N/A" from a miss.
            bool Successful;
            return GetString(StringKey, out Successful);
        }

        /// <summary>
        /// Returns the value of the specified string resource.
        /// </summary>
        /// <param name="StringKey">The name of the resource to retrieve.</param>
        /// <param name="Successful">Specifies whether the function succeeds.</param>
        /// <returns> The value of the resource localized for the caller's current UI culture,
        /// or "N/A" if name cannot be found in a resource set.
        /// </returns>
        public string GetString(string StringKey, out bool Successful)
        {
            // Starts as "N/A", so an exception from the base lookup also yields "N/A" with
            // Successful false.
            string sResultString = c_NoValueString;
            Successful = false;
            try
            {
                sResultString = base.GetString(StringKey, (CultureInfo)null);
                if (sResultString == null)
                {
                    // Every miss writes an event log entry. Misses are not remembered, so a
                    // repeated missing key logs on each call.
                    string strFileName = GetResourceFileName();
                    WriteNoResourceMessageToEventLog(StringKey, strFileName);
                    sResultString = c_NoValueString;
                }
                else
                {
                    Successful = true;
                }
            }
            catch (Exception exception)
            {
                // Only the exception message is logged; the stack and the exception type are lost.
                WriteErrorToEventLog(exception.Message);
            }
            return sResultString;
        }



        /// <summary>
        /// This is a duplicate of GetString(string StringKey), but adds a 
        /// boolean out parameter that is true if successful and 
        /// false if not successful.
        /// </summary>
        /// <param name="StringKey">key string to be searched in the resource</param>
        /// <param name="Result">The value to which the StringKey is set</param>
        /// <returns></returns>
        public bool GetString(string StringKey, out string Result)
        {
            bool Successful;
            // Same result as the out-bool overload, with the string and the flag swapped between
            // return value and out parameter.
            Result = GetString(StringKey, out Successful);
            return Successful;
        }




        /// <summary>
        /// Returns the value of the string resource localized for the specified culture.
        /// </summary>
        /// <param name="name">The name of the resource to retrieve.</param>
        /// <param name="culture">Override of overriden version of GetString allows 
        //  the specification of a CultureInfo.</param>
        /// <returns></returns>
        public override string GetString(string name, CultureInfo culture)
        {
            string sResultString = c_NoValueString;
            try
            {
                sResultString = base.GetString(name, culture);
                if (sResultString == null)
                {
                    // This is ResourceManager's own culture overload, which builds a ".resources"
                    // name from BaseName. It is not the subclass's GetResourceFileName().
                    string strFileName = GetResourceFileName(culture);
                    WriteNoResourceMessageToEventLog(name, strFileName);
                    sResultString = c_NoValueString;
                }
            }
            catch (Exception exception)
            {
                WriteErrorToEventLog(exception.Message);
            }
            return sResultString;
        }

        /// <summary>
        /// Gets the value of the specified object resource.
        /// </summary>
        /// <param name="name">The name of the resource to retrieve.</param>
        /// <returns>The value of the resource localized for the caller's current UI culture,
        /// or null if name cannot be found in a resource set.</returns>
        public override object GetObject(string name)
        {
            // Unlike the string lookups, a miss or an exception returns null here, not "N/A".
            object oResultObject = c_NoValueObject;
            try
            {
                oResultObject = base.GetObject(name);
                if (oResultObject == null)
                {
                    string strFileName = GetResourceFileName();
                    WriteNoResourceMessageToEventLog(name, strFileName);
                }
            }
            catch (Exception exception)
            {
                WriteErrorToEventLog(exception.Message);
            }
            return oResultObject;
        }

        /// <summary>
        /// Returns the value of the object resource localized for the specified culture.
        /// </summary>
        /// <param name="name">The name of the resource to retrieve.</param>
        /// <param name="culture">Override of overriden version of GetObject allows 
        //  the specification of a CultureInfo.</param>
        /// <returns></returns>
        public override object GetObject(string name, CultureInfo culture)
        {
            object oResultObject = c_NoValueObject;
            try
            {
                oResultObject = base.GetObject(name, culture);
                if (oResultObject == null)
                {
                    string strFileName = GetResourceFileName(culture);
                    WriteNoResourceMessageToEventLog(name, strFileName);
                }
            }
            catch (Exception exception)
            {
                WriteErrorToEventLog(exception.Message);
            }
            return oResultObject;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Get the Icon Object with the Resource Key.
        /// </summary>
        /// <param name="name">The name of the resource, an Icon Object.</param>
        /// <returns>Uses the GetObject method and converts the result into an icon Object</returns>
        public Icon GetIcon(string name)
        {
            // Only null falls back to the error icon. A resource of another type makes this cast
            // throw InvalidCastException.
            Icon icoResultIcon = (Icon)GetObject(name);
            if (icoResultIcon == null)
            {
                icoResultIcon = SystemIcons.Error;
            }
            return icoResultIcon;
        }

        /// <summary>
        /// Returns a localized Icon Object
        /// </summary>
        /// <param name="name">The name of the resource, an Icon Object.</param>
        /// <param name="culture">This overloaded method allows 
        //  the specification of a CultureInfo.</param>
        /// <returns></returns>
        public Icon GetIcon(string name, CultureInfo culture)
        {
            Icon icoResultIcon = (Icon)GetObject(name, culture);
            if (icoResultIcon == null)
            {
                icoResultIcon = SystemIcons.Error;
            }
            return icoResultIcon;
        }

        /// <summary>
        /// Get the image Object with the Resource Key.
        /// </summary>
        /// <param name="name">The name of the resource, an Image Object.</param>
        /// <returns></returns>
        public Image GetImage(string name)
        {
            Image imageResult = (Image)GetObject(name);
            if (imageResult == null)
            {
                // A new bitmap is created for each miss, and the caller owns it.
                imageResult = SystemIcons.Error.ToBitmap();
            }
            return imageResult;
        }

        /// <summary>
        /// Returns a localized Image Object
        /// </summary>
        /// <param name="name">The name of the resource, an Image Object.</param>
        /// <param name="culture">This overloaded method allows the specification 
        /// of a CultureInfo.</param>
        /// <returns></returns>
        public Image GetImage(string name, CultureInfo culture)
        {
            Image imageResult = (Image)GetObject(name, culture);
            if (imageResult == null)
            {
                imageResult = SystemIcons.Error.ToBitmap();
            }
            return imageResult;
        }
        #endregion

        #region Private Methods
        private static void WriteNoResourceMessageToEventLog(string name, string fileName)
        {
            try
            {
                // Writing may fail, for example when the event source is not registered and cannot
                // be created. Every failure is swallowed so logging never breaks a lookup.
                EventLog oLog = new EventLog();
                oLog.Source = Application.ProductName;
                oLog.WriteEntry(string.Format(c_NoResourceLog, name, fileName), EventLogEntryType.Warning);
            }
            catch
            { }
        }

        private static void WriteErrorToEventLog(string error)
        {
            try
            {
                // Same swallow-all rule as the warning path: a logging failure must not replace
                // the lookup result.
                EventLog oLog = new EventLog();
                oLog.Source = Application.ProductName;
                oLog.WriteEntry(error, EventLogEntryType.Error);
            }
            catch { }
        }
        #endregion
    }
}
