/*
 * Pairs an action with the identifier of the schedule that raised it; the operator acts only on
 * Start and reads Id as a boxed Int32.
 */
using System;

namespace ValreNex.Scheduling
{
	class Trigger
	{
		public enum ActionType
		{
			None,
			Start,
			Stop,
			KeepActive,
		}

		#region Construction
		public Trigger ( ActionType action, Object id ) 
		{
			m_Action = action;
			m_Id = id;
		}
		#endregion 
		
		#region Properties
		public ActionType Action
		{
			get { return m_Action; }
		}

		public Object Id
		{
			get { return m_Id; }
		}
		#endregion 

		#region Private functionality
		private ActionType m_Action = ActionType.None;
		private Object m_Id;
		#endregion
	}
}
