/*
 * Extends ResourceSet so its entries can be added and read directly through a public Table. It
 * also creates default reader and writer instances from the types that GetDefaultReader and
 * GetDefaultWriter name.
 */
using System;
using System.Collections;
using System.Resources;

namespace ValreNex.Internationalization.ResourceManagement
{
	/// <summary>
	/// Summary description for CustomResourceSet.
	/// </summary>
	[Obsolete("You should no longer access resources using this assembly")]
	public class CustomResourceSet : ResourceSet
	{
		public CustomResourceSet( IResourceReader resourceReader) : base(resourceReader)
		{
		}

		/// <summary>
		/// The named type needs a public parameterless constructor, or Activator.CreateInstance
		/// throws.
		/// </summary>
		public virtual IResourceReader CreateDefaultReader()
		{
			Type reader = GetDefaultReader();
			return (IResourceReader)Activator.CreateInstance(reader);
		}

		public virtual IResourceWriter CreateDefaultWriter()
		{
			Type writer = GetDefaultWriter();
			return (IResourceWriter)Activator.CreateInstance(writer);
		}


		/// <summary>
		/// Hashtable.Add throws ArgumentException when the key is already present.
		/// </summary>
		public virtual void Add(string key, object value)
		{
			Table.Add(key, value);
		}

		public Hashtable Table
		{
			get
			{
				return base.Table;
			}
		}
	}
}
