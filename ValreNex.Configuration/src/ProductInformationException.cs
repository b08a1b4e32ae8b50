using System;
using System.Runtime.Serialization;

namespace ValreNex.Configuration
{
    /// <summary>
    /// Exceptions that are thrown by <see cref="ProductInfo"/> and its helper classes are usually instances of this class.
    /// </summary>
    [Serializable]
    public class ProductInformationException : Exception
    {
      /// <summary>
      /// Initializes a new instance of the <see cref="ProductInformationException"/> class.
      /// </summary>
      public ProductInformationException()
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="ProductInformationException"/> class.
      /// </summary>
      public ProductInformationException(string message) : base(message)
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="ProductInformationException"/> class.
      /// </summary>
      public ProductInformationException(string message, Exception inner) : base(message, inner)
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="ProductInformationException"/> class.
      /// </summary>
      protected ProductInformationException(SerializationInfo info, StreamingContext context) : base(info, context)
      {
      }
    }
}
