/*
 * Collects system status through the "Offsite" jobs group of the first product in the NonProd jobs
 * file. GetProductSystemInformation runs Execute to fill the collection, and Save runs Commit to
 * write it to exportPath. Each call builds a new product, so only the component collection carries
 * data between the two calls.
 */
using System;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Interfaces;
using System.Threading;

namespace ConfigurationManager.Business.Core
{
    class SystemStatusManager: IProductSystemStatus
    {

        public void GetProductSystemInformation(ComponentCollection<Component> componentCollection, CancellationTokenSource cts)
        {
            EntityJobManager manager = new EntityJobManager();
            IProductReader offlineBackupProduct =
                (IProductReader)manager.GetProduct("Offsite", JobFileType.NonProd);

            if (null != offlineBackupProduct)
            {
                offlineBackupProduct.Execute(componentCollection, cts);
            }
            else
            {
                throw new NullReferenceException(this.GetType().Name);
            }
        }

        /// <summary>
        /// Rebuilds the product from the file rather than reusing the one created by
        /// GetProductSystemInformation.
        /// </summary>
        public void Save(string exportPath, ComponentCollection<Component> componentCollection, CancellationTokenSource cts)
        {
            EntityJobManager manager = new EntityJobManager();
            IProductReader offlineBackupProduct =
                (IProductReader)manager.GetProduct("Offsite", JobFileType.NonProd);

            if (null != offlineBackupProduct)
            {
                offlineBackupProduct.Commit(exportPath, componentCollection, cts);
            }
            else
            {
                throw new NullReferenceException(this.GetType().Name);
            }
        }
    }
}
