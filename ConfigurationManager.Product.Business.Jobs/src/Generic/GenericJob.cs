/*
 * Adds one component item to the config item that GetRequiredConfigItem returns for the collection
 * in the first parameter. The item is named by the job's required Name argument, and Single throws
 * if that argument is missing or repeated.
 */
using ConfigurationManager.Business.Core;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using System.Collections.Generic;
using System.Linq;

namespace ConfigurationManager.Product.Business.Jobs.Generic
{
    class GenericJob : GenericJobbase
    {
        public GenericJob(string jobNameSpace, string jobName, IList<Argument> arguments)
            : base(jobNameSpace, jobName, arguments)
        {
        }

        public GenericJob(string jobNameSpace, string jobName)
            : base(jobNameSpace, jobName, null)
        {
        }

        public override void Execute(params object[] parameters)
        {
            var componentCollection = parameters[0] as ComponentCollection<Component>;
            var argument = Arguments.Single(p => p.Name.Equals("Name"));
            // Each run adds a new item, so running the job twice adds two items with the same
            // name.
            GetRequiredConfigItem(componentCollection).ComponentItems.Add(new ComponentItem
            {
                Name = argument.Value,
            });
        }
    }
}
