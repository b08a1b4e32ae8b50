/*
 * An observable note with a subject, content, person and optional date. Each setter raises a
 * change notification through ObservableObject's helper. The two constructors differ: the
 * parameterless one stamps Date with the current UTC time, while the three-argument one leaves
 * Date null.
 */
using System;
using ConfigurationManager.Framework.SharedTypes.Classes;

namespace ConfigurationManager.Model
{
    public class Note : ObservableObject
    {
        /// <summary>
        /// A plain auto-property with no notification, so bound views are not told when it changes.
        /// </summary>
        public bool IsProcessed { get; set; }

        private string _subject = string.Empty;
        private string _content = string.Empty;
        private string _person = string.Empty;

        private DateTime? _date;

        /// <summary>
        /// Date is stored in UTC, so showing local time needs a conversion.
        /// </summary>
        public Note()
        {
            // Set Current date
            _date = DateTime.UtcNow;
        }

        /// <summary>
        /// This constructor does not chain to the parameterless one, so Date stays null. Null
        /// arguments replace the empty-string defaults as they are.
        /// </summary>
        public Note(string subject, string content, string person)
        {
            _subject = subject;
            _content = content;
            _person = person;
        }

        public string Person
        {
            get { return _person; }
            set { _person = value;
            NotifyPropertyChanged(() => Person); }
        }

        public string Content
        {
            get { return _content; }
            set { _content = value;
            NotifyPropertyChanged(() => Content); }
        }

        /// <summary>
        /// Gets or sets the subject of the note
        /// </summary>
        public string Subject
        {
            get { return _subject; }
            set { _subject = value;
            NotifyPropertyChanged(() => Subject); }
        }

        /// <summary>
        /// Gets or sets the date of the note
        /// </summary>
        public DateTime? Date
        {
            get { return _date; }
            set { _date = value;
            NotifyPropertyChanged(() => Date); }
        }
    }
}
