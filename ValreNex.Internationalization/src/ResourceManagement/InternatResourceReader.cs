/*
 * Parses a text translation file into an ordered map from English text to translated text and
 * returns it as a dictionary enumerator. Everything up to the first "+++END+++" line is skipped as
 * a header. After that, each entry is an "+++ENGLISH+++" block, a "+++TRANSLATED+++" block and an
 * "+++END+++" line, and lines outside blocks are ignored. Parsing happens on each GetEnumerator
 * call; Close and Dispose do nothing because the stream is closed there.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Resources;
using System.Text;
using System.Windows.Forms;

namespace ValreNex.Internationalization.ResourceManagement
{
	/// <summary>
	/// Summary description for InternatResourceReader.
	/// 
	/// </summary>
	[Obsolete("You should no longer access resources using this assembly")]
	public class InternatResourceReader : IResourceReader
	{
		#region Constants
		private string m_ResourceFile = string.Empty;
		private Encoding asciiEncoding = Encoding.Default; //Machine Default
		private const string c_StartMarker = "+++ENGLISH+++";
		private const string c_MiddleMarker = "+++TRANSLATED+++";
		private const string c_EndMarker = "+++END+++";
		#endregion

		#region Fields
		private OrderedDictionary m_ResourceList;
		#endregion

		#region Properties
		/// <summary>
		/// Defines the codepage to use on the text file. This is being used to set the view property
		/// Get Resource Value - View Property - ASCII ; Click value to View Resource
		/// </summary>
		public Encoding AsciiEncoding
		{
			get {return asciiEncoding;}
			set {asciiEncoding = value;}
		}
		#endregion
		#region Constructors
		public InternatResourceReader() 
		{
			m_ResourceList = new OrderedDictionary();
		}

		public InternatResourceReader(string file) : this()
		{
			m_ResourceFile = file;
		}

		public InternatResourceReader(string file, Encoding codepage) : this()
		{
			m_ResourceFile = file;
			asciiEncoding = codepage;
		}
		#endregion

		#region Public Methods
		public IDictionaryEnumerator GetEnumerator() 
		{
			// A missing file, or the empty path left by the parameterless constructor, yields
			// whatever the list already holds.
			if(File.Exists(m_ResourceFile))
			{
				StreamReader sr = new StreamReader(m_ResourceFile, asciiEncoding);
				string s = sr.ReadLine();
				
					// If the file has no "+++END+++" line, this loop reaches the end of the file
					// and no entries are loaded.
					while ( s != null && s != c_EndMarker)
					{
						s = sr.ReadLine();
					}

				string englishVal = string.Empty;
				string translatedVal = string.Empty;
								
				s = sr.ReadLine();
				while (s != null)
				{
					// When this block ends, s holds the middle marker, so the next pass of the
					// outer loop enters the translated branch. An English block cut off by the end
					// of the file is never stored.
					if (s == c_StartMarker)
					{
						while ( (s = sr.ReadLine()) != null && s != c_MiddleMarker)
						{
							if (s == string.Empty)
							{
								englishVal += Environment.NewLine;
							}
							else
							{
								englishVal += s + Environment.NewLine;
							}
						}
					}
					else if (s == c_MiddleMarker)
					{
						while ( (s = sr.ReadLine()) != null && s != c_EndMarker)
						{
							if (s == string.Empty)
							{
								translatedVal += Environment.NewLine;
							}
							else
							{
								translatedVal += s + Environment.NewLine;
							}
						}
						// Every line was appended with a line break, so exactly one trailing break
						// is removed. For the lines Hello, then Bonjour and a blank line, the key
						// is "Hello" and the value is "Bonjour" followed by one line break.
						englishVal = englishVal.EndsWith(Environment.NewLine) ? englishVal.Substring(0, englishVal.Length - Environment.NewLine.Length) : englishVal;
						translatedVal = translatedVal.EndsWith(Environment.NewLine) ? translatedVal.Substring(0, translatedVal.Length - Environment.NewLine.Length) : translatedVal;


						// On a duplicate English text, the first translation wins. Entries persist
						// across calls, so rereading the file adds only new keys. A translated
						// block with no English block before it is stored under the empty key.
						if (!m_ResourceList.Contains(englishVal))
						{
							m_ResourceList.Insert(m_ResourceList.Count, englishVal, translatedVal);
						}
						englishVal = string.Empty;
						translatedVal = string.Empty;
							
					}
					else
					{
						s = sr.ReadLine();
					}
				}
				sr.Close();
			}
			return m_ResourceList.GetEnumerator();
        }
        #endregion

        #region Interface methods
        public void Close() { }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose() { }
        #endregion
    }

}
