/*
 * Exposes the shared RegionalizationManager's UI culture name and culture LCID to COM clients
 * through IUICulture.
 */
using System;
using System.Runtime.InteropServices;
using Interop.Internationalization;

namespace ValreNex.Internationalization
{
	/// <summary>
	/// Summary description for UICulture.
	/// </summary>
    [Guid("4CA53982-D647-476c-AFC9-B22BA133DE19"),
    ProgId("Internationalization.UICulture"),
    ClassInterface(ClassInterfaceType.None),
    ComVisible(true)]
	public class UICulture : IUICulture
	{
		public UICulture()
		{
		}

        public string GetUICultureString()
        {
            return RegionalizationManager.Instance.GetUICultureString();
        }

        /// <summary>
        /// Returns the LCID as a decimal string, for example "1033" for en-US.
        /// </summary>
        public string GetCultureLCID()
		{
			return RegionalizationManager.Instance.Culture.LCID.ToString();
		}
	}
}
