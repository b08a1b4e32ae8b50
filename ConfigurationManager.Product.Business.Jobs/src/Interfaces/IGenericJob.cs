using ConfigurationManager.Business.Core;

namespace ConfigurationManager.Product.Business.Jobs.Interfaces
{
    /// <summary>
    /// Parameters are untyped, so each implementation fixes its own count and order.
    /// </summary>
    public interface IGenericJob : IJob
    {
        /// <summary>
        /// executes the business logic of the job
        /// </summary>
        void Execute(params object[] parameters);

        /// <summary>
        /// Commits the data produced by the job
        /// </summary>
        void Commit(params object[] parameters);
    }
}
