using System;
using System.Collections.Generic;

namespace ConfigurationManager.Helper
{
    /// <summary>
    /// View model state class.
    /// </summary>
    public class UiState
    {
        /// <summary>
        /// Message string list.
        /// </summary>
        private readonly List<string> _descriptionStrings;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public UiState()
        {
            // The list must exist before Initialize runs, because Initialize clears it.
            _descriptionStrings = new List<string>();
            Initialize();
        }

        /// <summary>
        /// Is Enabled property.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Formatted Description message property.
        /// </summary>
        public string Description
        {
            get
            {
                var message = new System.Text.StringBuilder();

                _descriptionStrings.ForEach(delegate(string descriptionstrinh)
                {
                    message.AppendLine(descriptionstrinh);
                });
                // Entries are joined one per line. TrimEnd drops the newline left after the last
                // entry, so an empty list gives an empty string.
                return message.ToString().TrimEnd(Environment.NewLine.ToCharArray());
            }
        }


        /// <summary>
        /// Method for adding message to the Description string list.
        /// </summary>
        /// <param name="description">Message string to add.</param>
        public void AddDescription(string description)
        {
            // A duplicate message is ignored, so each text appears once, in the order it was first
            // added.
            if (!(_descriptionStrings.Contains(description)))
            {
                _descriptionStrings.Add(description);
            }
        }

        /// <summary>
        /// Method fot initialising the object.
        /// </summary>
        public void Initialize()
        {
            this.IsEnabled = true;
            _descriptionStrings.Clear();

        }
    }
}
