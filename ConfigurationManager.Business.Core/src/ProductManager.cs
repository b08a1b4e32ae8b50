using System;
using System.Collections.Generic;
using System.Linq;
using ConfigurationManager.Framework.SharedTypes;

namespace ConfigurationManager.Business.Core
{
    /// <summary>
    /// Builds product and job objects by reflection from job file entries.
    /// </summary>
    class ProductManager
    {
        /// <summary>
        /// Method to get IProductObject from the JobEntity
        /// </summary>
        /// <param name="pr">Product entity from the file</param>
        /// <param name="jobsType">Type of the jobs to load.</param>
        /// <returns>Product.</returns>
        public IProduct GetProduct(Product pr, string jobsType)
        {
            // Matches the "type" attribute case-sensitively and uses the first group only. Later
            // groups with the same type are ignored.
            Jobs jobs = pr.jobs.Where(p => p.type.Equals(jobsType)).FirstOrDefault();
            if (jobs == null)
            {
                throw new JobsNotFoundException(string.Format("Could not find job group for type '{0}'", jobsType));
            }
            // Jobs are created in file order, and that order is kept in the list handed to the
            // product.
            List<IJob> jobList = (from job in jobs.jobs
                                  select GetJob(job)).ToList<IJob>();

            return GetProduct(pr, jobList);

        }

        public T GetProduct<T>(Product pr)
        {
            // Type.GetType searches only this assembly and mscorlib unless the name is
            // assembly-qualified.
            Type producttype = Type.GetType(pr.NameSpace);
            if (producttype == null)
            {
                throw new JobsNotFoundException(string.Format("Could not load type '{0}' for '{1}'", pr.NameSpace, pr.Name));
            }
            // The direct cast throws InvalidCastException if the type does not implement T.
            T product = (T)Activator.CreateInstance(producttype, pr.NameSpace, pr.Name);
            return product;
        }

        /// <summary>
        /// Method to return Job based on AssemblyQualifiedName and JobName Created by using reflection.
        /// </summary>
        /// <param name="jobElement">Job entity from the file</param>
        /// <returns>IJob interface.</returns>
        public IJob GetJob(Job jobElement)
        {
            // The job's type must implement IJob and have a (string, string) constructor taking
            // the type name and job name.
            IJob job = GetJob(jobElement.name_space, jobElement.name);
            job.Arguments = jobElement.arguments;
            job.OutputFileName = jobElement.outputfilename;
            return job;
        }

        /// <summary>
        /// Method to return Product based on AssemblyQualifiedName and JobName Created by using reflection.
        /// </summary>
        /// <param name="pr">Product entity from the file</param>
        /// <param name="jobList">Jobs of the Product</param>
        /// <returns>IProduct interface.</returns>
        #region private methods

        private IProduct GetProduct(Product pr, IList<IJob> jobList)
        {
            // The product type needs a constructor taking the type name, name, job list, source
            // version and target version, in that order. Otherwise Activator throws
            // MissingMethodException.
            Type producttype = Type.GetType(pr.NameSpace);
            if (producttype == null)
            {
                throw new JobsNotFoundException(string.Format("Could not load type '{0}' for '{1}'", pr.NameSpace, pr.Name));
            }
            // A type that does not implement IProduct yields null, which EntityJobManager reports
            // as ProductNotFoundException.
            IProduct product = Activator.CreateInstance(producttype, pr.NameSpace, pr.Name, jobList, pr.SourceVersion, pr.TargetVersion) as IProduct;
            return product;
        }

        private IJob GetJob(string assemblyQualifiedName, string jobName)
        {
            // An unknown job type stops the whole product load. No partial job list is returned.
            Type jobtype = Type.GetType(assemblyQualifiedName);
            if (jobtype == null)
            {
                throw new JobsNotFoundException(string.Format("Could not load type '{0}' for '{1}'", assemblyQualifiedName, jobName));
            }
            IJob job = Activator.CreateInstance(jobtype, assemblyQualifiedName, jobName) as IJob;
            return job;
        }
        #endregion
    }
}
