/*
 * Holds a named task whose Command the operator runs when its schedule starts; ProgramId defaults
 * to a fixed value and OperationType is always "Scheduled".
 */
using System;

namespace ValreNex.Scheduling
{
	public class Task
	{
        private const string c_Scheduled = "Scheduled";
        private const string c_ProgId = "Scheduling.Task";

		#region Properties
		public String Name
		{
			get { return m_Name; }
		}

		public String ProgramId
		{
			get { return m_ProgramId; }
		}

		public String OperationType
		{
			get { return c_Scheduled; }
		}

		public String Command
		{
			get { return m_Command; }
            set { m_Command = value; }
		}

		public String Description
		{
			get { return m_Description; }
            set { m_Description = value; }
		}
		#endregion 

		#region Private functionality
		private String m_Name;
		private String m_ProgramId = c_ProgId;
		/// <summary>
		/// Command starts as an empty string, so a fresh task's command can reach StartsWith
		/// without a null check.
		/// </summary>
		private String m_Command = String.Empty;
		private String m_Description = String.Empty;
		#endregion 

		public Task(String name)
		{
			m_Name = name;
		}
	}
}
