using System.Collections.Generic;

using ConfigurationManager.ViewModels;

namespace ConfigurationManager.Messages
{
    public class SummaryContentMessage
    {
        public SummaryContentMessage()
        {
            // Both lists start empty, never null; PrevViewModels has no setter, so callers fill
            // this list rather than replace it.
            this._viewModels = new List<ContentUCVM>();
            this._prevViewModels = new List<ContentUCVM>();
            _replace = false;
            _restore = false;
        }

        List<ContentUCVM> _viewModels;
        List<ContentUCVM> _prevViewModels;
        bool _replace;
        bool _restore;

        /// <summary>
        /// ViewModels can be replaced, including with null, so readers cannot rely on it being
        /// non-null.
        /// </summary>
        public List<ContentUCVM> ViewModels
        {
            get { return _viewModels; }
            set { _viewModels = value; }
        }

        public List<ContentUCVM> PrevViewModels
        {
            get { return _prevViewModels; }
        }

        /// <summary>
        /// Indicates whether the content from the selected archive 
        /// should replace the current falcon
        /// </summary>
        public bool Replace
        {
            get { return _replace; }
            set { _replace = value; }
        }

        /// <summary>
        /// Indicates whether the summary content should be 
        /// restored to its previous state.
        /// </summary>
        public bool Restore
        {
            get { return _restore; }
            set { _restore = value; }
        }
    }
}
