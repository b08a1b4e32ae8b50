/*
 * A resource set for one culture whose file name is built from a base directory, the fixed base
 * name "internat", the thread's UI culture captured at construction, and the "txt" extension. It
 * names InternatResourceReader and InternatResourceWriter as its defaults and hands the writer
 * that file name.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Windows.Forms;

namespace ValreNex.Internationalization.ResourceManagement
{
	/// <summary>
	/// Summary description for InternatResourceSet.
	/// </summary>
	[Obsolete("You should no longer access resources using this assembly")]
	public class InternatResourceSet: CustomResourceSet
	{
		private CultureInfo		m_CultureInfo;
		private readonly string		m_BaseNameField = "internat";
		private readonly string		m_Extension = "txt";

		public InternatResourceSet(string baseDir) : base(new InternatResourceReader())
		{
			m_BaseNameField = baseDir + "\\" + m_BaseNameField;
			m_CultureInfo = Thread.CurrentThread.CurrentUICulture;
		}

		public override Type GetDefaultReader()
		{
			return typeof(InternatResourceReader);
		}

		public override Type GetDefaultWriter()
		{
			return typeof(InternatResourceWriter);
		}

		public override IResourceReader CreateDefaultReader()
		{
			return new InternatResourceReader();
		}

		/// <summary>
		/// The invariant culture gives baseDir\internat.txt, and en-US gives
		/// baseDir\internat.en-US.txt.
		/// </summary>
		public virtual string GetResourceFileName()
		{
            if (m_CultureInfo.Equals(CultureInfo.InvariantCulture))
                return m_BaseNameField + "." + m_Extension;
            else
                return m_BaseNameField + "." + m_CultureInfo.Name + "." + m_Extension;
		}

		public override IResourceWriter CreateDefaultWriter()
		{
			return new InternatResourceWriter(GetResourceFileName());
		}
	}
}
