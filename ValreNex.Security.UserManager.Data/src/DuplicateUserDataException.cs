/*
 * Exception that the user data code throws when a save hits the duplicate-key error and when no
 * access level can be found. It carries the user or group name in UserDataValue, and GetObjectData
 * adds that value to the serialized data under the same name.
 */
using System;
using System.Runtime.Serialization;

namespace ValreNex.Security.UserManager.Data
{
	[Serializable()]
	public class DuplicateUserDataException : Exception
	{
		private string userDataValue;

		public DuplicateUserDataException(): base()
		{}

		public DuplicateUserDataException(string message, string userDataValue): base(message)
		{
			this.userDataValue = userDataValue;
		}

		public DuplicateUserDataException(string message, string userDataValue, Exception innerException): base(message, innerException)
		{
			this.userDataValue = userDataValue;
		}

		protected DuplicateUserDataException(SerializationInfo info, StreamingContext context): base(info, context)
		{}

		public string UserDataValue
		{
			get{return(this.userDataValue);}
			set{this.userDataValue = value;}
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			if (info != null)
			{
				info.AddValue("UserDataValue", this.userDataValue);
			}
		}
	}
}
