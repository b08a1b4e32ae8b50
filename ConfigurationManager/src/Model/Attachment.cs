/*
 * Holds one attachment's file name, type, size text and the dates it was modified and added. Each
 * setter raises a change notification through the ModelBase helper so bound views refresh.
 * IsArchived and FilePath are marked XmlIgnore, so XML serialization writes only the name, type,
 * size and the two dates. Both ignored values are lost on a serialize and deserialize round trip.
 */
using System;
using System.Xml.Serialization;

using ConfigurationManager.UIBase;

namespace ConfigurationManager.Model
{
    public class Attachment : ModelBase
    {
        private string _fileName;
        private string _type;
        private string _size;
        private DateTime _dateModified;
        private DateTime _dateAdded;
        private string _filePath;
        [XmlIgnore]
        public bool IsArchived { get; set; }

        public string FileName
        {
            get { return _fileName; }
            // The setter does not compare the old and new values, so it notifies on every
            // assignment, even an unchanged one.
            set { _fileName = value; NotifyPropertyChanged(() => FileName); }
        }

        public string Type
        {
            get { return _type; }
            set { _type = value; NotifyPropertyChanged(() => Type); }
        }

        public string Size
        {
            get { return _size; }
            // Size is plain text, not a number, so it is stored and serialized exactly as given.
            set { _size = value; NotifyPropertyChanged(() => Size); }
        }

        public DateTime DateModified
        {
            get { return _dateModified; }
            set { _dateModified = value; NotifyPropertyChanged(() => DateModified); }
        }

        public DateTime DateAdded
        {
            get { return _dateAdded; }
            set { _dateAdded = value; NotifyPropertyChanged(() => DateAdded); }
        }

        [XmlIgnore]
        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; NotifyPropertyChanged(() => FilePath); }
        }        
    }
}
