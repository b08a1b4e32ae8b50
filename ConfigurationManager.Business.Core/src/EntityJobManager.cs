/*
 * Turns a jobs XML file into a live product object. Each overload asks JobsXMLReader for one
 * product entry, chosen as the first entry, by name, or by source and target version. It then
 * hands that entry to ProductManager, which loads the named types by reflection and builds the
 * product with its jobs. Lookup failures at each stage are raised as exceptions, mostly
 * ProductNotFoundException or JobsNotFoundException, so callers get an exception rather than null
 * when nothing matches.
 */
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Interfaces;

namespace ConfigurationManager.Business.Core
{
    public class EntityJobManager
    {
        /// <summary>
        /// Gets the product.
        /// </summary>
        /// <param name="jobsType">Type of the jobs.</param>
        /// <param name="jobFileType">Type of the job file.</param>
        public IProduct GetProduct(string jobsType, JobFileType jobFileType)
        {
            // No product name is passed, so the first product in the file is taken.
            Product product=null;
                product=JobsXMLReader.GetProductFromJobsXml(jobFileType);
            
            ProductManager productmanager = new ProductManager();
            // ProductManager picks the first jobs group whose type equals jobsType, instantiates
            // each job and then the product. The product is null here when the configured type
            // does not implement IProduct.
            IProduct prod = productmanager.GetProduct(product, jobsType);
            if (prod == null)
            {
                throw new ProductNotFoundException("Product not found in the xml file");
            }
            // A product that exposes no JobList is rejected even though it was constructed.
            if (prod.JobList == null)
            {
                throw new JobsNotFoundException(string.Format("Jobs not found with the type of {0}", jobsType));
            }
            return prod;
        }
        /// <summary>
        /// Gets the product.
        /// </summary>
        /// <param name="jobsType">Type of the jobs.</param>
        /// <param name="jobFileType">Type of the job file.</param>
        public IProduct GetProduct(string jobsType, JobFileType jobFileType, string installedCYMEVIAVersion)
        {
            Product product = null;
            // The version string goes into the product-name parameter, so it is matched against
            // each product's name attribute rather than its version attributes.
            product = JobsXMLReader.GetProductFromJobsXml(jobFileType,installedCYMEVIAVersion);
            if (null == product) throw new ProductNotFoundException(string.Format("Product not found for file type '{0}' and version '{1}'", jobFileType, installedCYMEVIAVersion));

            ProductManager productmanager = new ProductManager();
            IProduct prod = productmanager.GetProduct(product, jobsType);
            if (prod == null)
            {
                throw new ProductNotFoundException("Product not found in the xml file");
            }
            if (prod.JobList == null)
            {
                throw new JobsNotFoundException(string.Format("Jobs not found with the type of {0}", jobsType));
            }
            return prod;
        }

        /// <summary>
        /// Gets the product.
        /// </summary>
        /// <param name="productName">Name of the product.</param>
        /// <param name="jobFileType">Type of the job file.</param>
        public T GetProduct<T>(JobFileType jobFileType, string productName)
        {
            // Selects the product whose name attribute equals productName. ProductManager then
            // builds it from only its namespace and name, without loading any jobs, which is why
            // no JobList check follows.
            Product product = JobsXMLReader.GetProductFromJobsXml(jobFileType, productName);
            if (null == product)
            {
                throw new ProductNotFoundException(string.Format("Product not found for product name '{0}'", productName));
            }
            ProductManager productmanager = new ProductManager();
            T prod = productmanager.GetProduct<T>(product);
            if (prod == null)
            {
                throw new ProductNotFoundException("Product Not found in the xml file");
            }
            return prod;
        }

        /// <summary>
        /// Gets the product.
        /// </summary>
        /// <param name="jobsType">Type of the jobs.</param>
        /// <param name="jobFileType">Type of the job file.</param>
        public IProduct GetProduct(string jobsType, JobFileType jobFileType, string sourceVersion, string targetVersion)
        {
            // Both versions must match the product's attributes exactly, and a file with two such
            // products makes the lookup throw rather than pick one.
            Product product = JobsXMLReader.GetProductFromJobsXml(jobFileType, sourceVersion, targetVersion);
            if (null == product) throw new ProductNotFoundException(string.Format("Product not found for file type '{0}' job type '{1}', source version '{2}', target version '{3}'",
                                                        jobFileType, jobsType, sourceVersion, targetVersion));
            ProductManager productmanager = new ProductManager();
            IProduct prod = productmanager.GetProduct(product, jobsType);
            if (prod == null)
            {
                throw new ProductNotFoundException("Product Not found in the xml file");
            }
            if (prod.JobList == null)
            {
                throw new JobsNotFoundException(string.Format("Jobs Not found with the Type of {0}", jobsType));
            }
            return prod;

        }
    }
}
