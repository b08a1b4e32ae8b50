namespace ValreNex.Utilities
{

	#region Using Directives
	using System;
	using System.Globalization;
	using System.IO;
	using System.Text;
	#endregion
	
	//#########################################################################
	// Class: TraceLog
	// TraceLog provides a very simple way to write customized text output to
	// a CSV file for post analysis or timing, etc. Writes are thread-safe
	// and allow for up to 5 string arguments. If more information is needed
	// and array of objects may be passed as a single parameter.
	//#########################################################################
	public class TraceLog
	{
		/// <summary>
		/// One writer is shared by the whole process. Null means the log is closed.
		/// </summary>
		private static TextWriter s_Writer = null;
		private static object s_Lock = new object();
		/// <summary>
		/// Applied to the UTC stamp. The default has no date part, e.g. "14:03:07.125".
		/// </summary>
		public static string DateTimeFormat = "HH:mm:ss.fff";
		
		//=================================================================
		// Disable constructors so that can't create object
		//=================================================================
		private TraceLog()
		{
		}

		//=================================================================
		// Methods
		//=================================================================
		public static bool Open(string filename)
		{
			return Open(filename, false);
		}
		
		public static bool Open(string filename, bool append)
		{
			bool opened = true;
			
			// Don't open the log if it's already opened
			// or the filename is blank
			if(filename != null && filename.Length > 0 && s_Writer == null)
			{
				lock(s_Lock)
				{
					try
					{
						// Create a writer for the log file
						// Always tell it to flush after each write
						// Since we're holding a lock anyway this shouldn't
						// hurt throughput. 
						UTF8Encoding utf8NoBom = new UTF8Encoding(false);
						// With append false an existing file is truncated. No byte order mark is
						// written, so the first CSV field starts clean.
						StreamWriter writer = new StreamWriter(filename, append, utf8NoBom);
						writer.AutoFlush = true;

						// Wrap the output in a synchronized
						// class for thread-safe writes
						s_Writer = TextWriter.Synchronized(writer);
					}
					catch(Exception ex)
					{
						// Failure is printed to the console and returned as false rather than
						// thrown.
						Console.WriteLine("Could not open log file: " + ex.Message);
						s_Writer = null;
						opened = false;
					}
				}
			}
			
			return opened;
		}

		//=================================================================
		// Gather string(s) and send them as a single line to the log
		//=================================================================
		public static void Write(object item0)
		{
			string format = "{0}";
			WriteInternal(format, item0);
		}

		public static void Write(object item0, object item1)
		{
			string format = "{0},{1}";
			WriteInternal(format, item0, item1);
		}

		public static void Write(object item0, object item1, object item2)
		{
			string format = "{0},{1},{2}";
			WriteInternal(format, item0, item1, item2);
		}
		
		public static void Write(object item0, object item1, object item2, object item3)
		{
			string format = "{0},{1},{2},{3}";
			WriteInternal(format, item0, item1, item2, item3);
		}
		
		public static void Write(object item0, object item1, object item2, object item3, object item4)
		{
			string format = "{0},{1},{2},{3},{4}";
			WriteInternal(format, item0, item1, item2, item3, item4);
		}
		
		public static void Write(params object[] args)
		{
			// An empty call writes nothing, not even a timestamp.
			if(args.Length == 0)
			{
				return;
			}
			
			string format = "{0}";
			for(int item = 1; item < args.Length; item++)
			{
				// Three arguments give "{0},{1},{2}".
				format += ",{" + item + "}";
			}
			
			WriteInternal(format, args);
		}
		
		private static void WriteInternal(string format, params object[] args)
		{
			// Create the timestamp
			DateTime timestamp = DateTime.Now;
			timestamp = timestamp.ToUniversalTime();
			string timestring = timestamp.ToString(DateTimeFormat);
			
			// Run through the string format to produce the final output
			string finalOutput = string.Format( CultureInfo.CurrentCulture, format, args );
			
			// Write the string using the thread-safe writer
			lock(s_Lock)
			{
				if(s_Writer != null)
				{
					// Each line is the timestamp followed by the values. When the log is closed, the
					// line is dropped.
					s_Writer.WriteLine("{0},{1}", timestring, finalOutput);
				}
			}
		}

		//=================================================================
		// Close underlying stream
		//=================================================================
		public static void Close()
		{
			// Don't close the log if it isn't opened
			if(s_Writer != null)
			{
				// The lock keeps Open from creating a new writer while this one is being closed.
				lock(s_Lock)
				{
					// Close the writer. This will also close its internal
					// stream.
					s_Writer.Close();
					s_Writer = null;
				}
			}
		}
	}
}
