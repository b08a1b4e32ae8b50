namespace ValreNex.Configuration
{
    using System;
    using System.IO;

    /// <summary>
    /// Base type to read INI files.
    /// </summary>
    public abstract class IniFileReader : ConfigurationDiagnostic
    {
        /// <summary>
        /// Preface character for comment lines.
        /// </summary>
        public const string CommentLineMarker = "#";
        /// <summary>
        /// Starting character for a section line.
        /// </summary>
        public const string SectionLineBegin = "[";
        /// <summary>
        /// Ending character for a section line.
        /// </summary>
        public const string SectionLineEnd = "]";

        /// <summary>
        /// Section name to use for setting lines not under any
        /// other specified section.
        /// </summary>
        public const string NoSection = "_NoSection_";

        /// <summary>
        /// Character used to separate CSV fields.
        /// </summary>
        public const char CsvFieldDelimiter = ',';
        /// <summary>
        /// Character used to separate key from value fields in
        /// assignment lines.
        /// </summary>
        public const char AssignmentDelimiter = '=';

        /// <summary>
        /// Complete path of the INI file.
        /// </summary>
        private string m_Filename;
        /// <summary>
        /// Provided filename for the INI file.
        /// </summary>
        private readonly string m_InputFilename;
        /// <summary>
        /// Name of the section that is currently active.
        /// </summary>
        private string m_CurrentSection;

        /// <summary>
        /// Initialize a new instance of the IniFileReader class.
        /// </summary>
        /// <param name="filename">
        /// The the configuration file to read. The full path is not required. 
        /// The reader can determine the location of the file.
        /// </param>
        protected IniFileReader(string filename)
        {
            // Only the name is checked here. Locating the file waits until Read, so a Logger
            // assigned in a derived constructor is used by the search.
            if (string.IsNullOrEmpty(filename))
            {
                throw new ArgumentException("filename");
            }

            m_InputFilename = filename;
            // Lines before the first section header reach ReadSettingLine with this section name.
            m_CurrentSection = IniFileReader.NoSection;
        }

        /// <summary>
        /// Called when a setting line is encountered.
        /// </summary>
        /// <param name="line">Setting line that was read.</param>
        protected abstract void ReadSettingLine(string line);

        /// <summary>
        /// Gets the full file path of the configuration file.
        /// </summary>
        public string Filename
        {
            // Null until Read or ResolveFileLocation has run.
            get { return m_Filename; }
        }

        /// <summary>
        /// Gets the INI file section currently in read mode.
        /// </summary>
        protected string CurrentSection
        {
            get { return m_CurrentSection; }
        }

        /// <summary>
        /// Reads lines from the INI file and invokes derived type 
        /// methods to handle the lines as they are read
        /// </summary>
        public void Read()
        {
            this.ResolveFileLocation();

            // A missing or unreadable file throws here, unwrapped and without a line number.
            string[] fileLines = System.IO.File.ReadAllLines(this.Filename);

            // Only a file with no lines at all counts as empty. A file of blank or comment lines
            // passes and produces no settings.
            if (fileLines == null || fileLines.Length == 0)
            {
                throw GetEmptyFileException();
            }

            ProcessFileContents(fileLines);
        }

        /// <summary>
        /// Gets an exception to throw if the INI file is empty.
        /// Overrride allows derived classes to throw their own version
        /// with the type of exception.
        /// </summary>
        /// <returns container="ApplicationException">
        /// A description of the error that will be thrown.
        /// </returns>
        protected virtual ApplicationException GetEmptyFileException()
        {
            return new ConfigurationFormatException(
                string.Format("Settings file '{0}' was empty.", this.Filename));
        }

        /// <summary>
        /// Gets an exception to throw when there is a problem processing
        /// one of the lines of the INI file.
        /// Overrride allows derived classes to throw their own version
        /// with more information and their own type of exception.
        /// </summary>
        /// <param name="lineNumber">The one-based/physical line number of the line
        /// that failed to process.</param>
        /// <param name="exception">The exception to be wrapped/rethrown.</param>
        /// <returns>A description of the error that will be thrown containing 
        /// details about the exception.</returns>
        protected virtual ApplicationException GetProcessingException(int lineNumber, Exception exception)
        {
            return new ConfigurationFormatException(
                string.Format("Error in settings file '{0}', line {1}: {2}",
                this.Filename, lineNumber, exception.Message));
        }

        /// <summary>
        /// Called when an INI file begins a section.
        /// </summary>
        /// <param name="sectionName">Name of the section that was opened.</param>
        protected virtual void BeginSection(string sectionName)
        {
        }

        /// <summary>
        /// Resolves the INI filename to the full path.
        /// </summary>
        protected void ResolveFileLocation()
        {
            // Resolved once; later calls reuse the first result.
            if (m_Filename == null)
            {
                FileLocator locator = new FileLocator(this.Logger);

                m_Filename = locator.FindFile(m_InputFilename);
            }
        }


        private void ProcessFileContents(string[] lines)
        {
            string line;

            // Processing stops at the first failing line, and lines before it have already been
            // applied.
            for (int index = 0; index < lines.Length; index++)
            {
                try
                {
                    // Lines are trimmed, so indented settings, comments and headers are all
                    // recognized.
                    line = lines[index].Trim();

                    if (!string.IsNullOrEmpty(line))
                    {
                        if (!IsCommentLine(line))
                        {
                            if (!StartOfSection(line))
                            {
                                // Only ApplicationException and its subtypes are rewrapped with
                                // the line number; any other exception escapes as it is.
                                this.ReadSettingLine(line);
                            }
                        }
                    }
                }
                catch (ApplicationException ex)
                {
                    // Settings line number is 1 based.
                    throw GetProcessingException(index + 1, ex);
                }
            }
        }

        private bool StartOfSection(string line)
        {
            bool section = IsSectionLine(line);

            if (section)
            {
                // The brackets are stripped but the name is not trimmed: "[Settings]" gives
                // "Settings", while "[ Settings ]" gives " Settings ". The section becomes current
                // before BeginSection can reject it.
                m_CurrentSection = line.Substring(1, line.Length - 2);

                if (this.CurrentSection.Length < 1)
                {
                    throw new ApplicationException("Section name cannot be empty.");
                }

                this.BeginSection(CurrentSection);
            }

            return section;
        }

        protected static bool IsCommentLine(string line)
        {
            // Only a leading '#' marks a comment; a '#' later in a line stays part of the value.
            return line.StartsWith(CommentLineMarker);
        }

        protected static bool IsSectionLine(string line)
        {
            return line.StartsWith(SectionLineBegin) &&
                line.EndsWith(SectionLineEnd);
        }

        protected static string[] ParseCsvLine(string line)
        {
            // No quoting or trimming: "a, b" gives "a" and " b", and "a,,b" gives three fields.
            return line.Split(IniFileReader.CsvFieldDelimiter);
        }

        protected static string[] ParseAssignmentLine(string line)
        {
            string[] fields = null;

            // Splits at the first '=' only, so values may contain '='. Example: "Log=a=b" gives
            // key "Log" and value "a=b". Both parts are trimmed and an empty value is kept; a
            // missing '=' or an empty key returns null.
            string[] theFields = line.Split(new char[] { IniFileReader.AssignmentDelimiter }, 2);

            if (theFields.Length == 2)
            {
                theFields[0] = theFields[0].Trim();
                theFields[1] = theFields[1].Trim();

                if (!string.IsNullOrEmpty(theFields[0]))
                {
                    fields = theFields;
                }
            }
            return fields;
        }
    }
}
