/*
 * Empty abstract base for message types, constructible only by derived classes; it holds no state.
 */
using ConfigurationManager.Framework.SharedTypes.Classes;

namespace ConfigurationManager.UIBase
{
    public abstract class MessageBase
    {
        #region Ctor

        /// <summary>
        /// C-tor
        /// </summary>
        protected MessageBase()
        {


        }
        #endregion

    }
}
