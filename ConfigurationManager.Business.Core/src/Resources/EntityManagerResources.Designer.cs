namespace ConfigurationManager.Business.Core.Resources
{
	/// <summary>
	///   Provides access to localized strings and other resources. 
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class EntityManagerResources
	{
		
		private static global::System.Resources.ResourceManager resourceMan;
		
		private static global::System.Globalization.CultureInfo resourceCulture;
		
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal EntityManagerResources()
		{
		}
		
		/// <summary>
		///   Returns the cached ResourceManager instance used by this class.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if ((resourceMan == null))
				{
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ConfigurationManager.Business.Core.Resources.EntityManagerResources", typeof(EntityManagerResources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
		/// <summary>
		///   Overrides the current thread's CurrentUICulture property for all
		///   resource lookups using this strongly typed resource class.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to arg.
		/// </summary>
		internal static string ARG_ELEMENT
		{
			get
			{
				return ResourceManager.GetString("ARG_ELEMENT", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to isupdatable.
		/// </summary>
		internal static string ISUPDATABLE_ATTRIBUTE
		{
			get
			{
				return ResourceManager.GetString("ISUPDATABLE_ATTRIBUTE", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to job.
		/// </summary>
		internal static string JOB_ELEMENT
		{
			get
			{
				return ResourceManager.GetString("JOB_ELEMENT", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to jobs.
		/// </summary>
		internal static string JOBS_ELEMENT
		{
			get
			{
				return ResourceManager.GetString("JOBS_ELEMENT", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to name.
		/// </summary>
		internal static string NAME_ATTRIBUTE
		{
			get
			{
				return ResourceManager.GetString("NAME_ATTRIBUTE", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to namespace.
		/// </summary>
		internal static string NAMESPACE_ATTRIBUTE
		{
			get
			{
				return ResourceManager.GetString("NAMESPACE_ATTRIBUTE", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to outputfilename.
		/// </summary>
		internal static string OUTPUT_ATTRIBUTE
		{
			get
			{
				return ResourceManager.GetString("OUTPUT_ATTRIBUTE", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to product.
		/// </summary>
		internal static string PRODUCT_ELEMENT
		{
			get
			{
				return ResourceManager.GetString("PRODUCT_ELEMENT", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to products.
		/// </summary>
		internal static string PRODUCTS_ELEMENT
		{
			get
			{
				return ResourceManager.GetString("PRODUCTS_ELEMENT", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to status.
		/// </summary>
		internal static string STATUS_ATTRIBUTE
		{
			get
			{
				return ResourceManager.GetString("STATUS_ATTRIBUTE", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to statusdescription.
		/// </summary>
		internal static string STATUSDESCRIPTION_ATTRIBUTE
		{
			get
			{
				return ResourceManager.GetString("STATUSDESCRIPTION_ATTRIBUTE", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to task.
		/// </summary>
		internal static string TASK_ELEMENT
		{
			get
			{
				return ResourceManager.GetString("TASK_ELEMENT", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to type.
		/// </summary>
		internal static string TYPE_ATTRIBUTE
		{
			get
			{
				return ResourceManager.GetString("TYPE_ATTRIBUTE", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to value.
		/// </summary>
		internal static string VALUE_ATTRIBUTE
		{
			get
			{
				return ResourceManager.GetString("VALUE_ATTRIBUTE", resourceCulture);
			}
		}
	}
}
