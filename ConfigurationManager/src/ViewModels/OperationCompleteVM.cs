/*
 * Summarises a finished operation. It copies the affected components into an observable collection
 * and builds a localized completion sentence from the operation name. It also sets a caption that
 * is broadcast as "CaptionTextMessage", which ProgressDialogVM listens for.
 */
namespace ConfigurationManager.ViewModels
{
    using Framework.SharedTypes.Classes;
    using Framework.SharedTypes.Classes.ConfigurationModel;
    using Framework.SharedTypes.Messages;
    using Localization;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using UIBase;

    public class OperationCompleteVM : ViewModelBase
    {
        private ObservableCollection<Component> _componentTypes;
        private bool _showOnlyText;
        private string _operationCompletedText = string.Empty;
        private string _captionText = string.Empty;

        public OperationCompleteVM(IList<Component> componentTypes, string operation)
        {
            // The list is copied, so later changes to the caller's list are not reflected; a null
            // list throws ArgumentNullException.
            this.ComponentTypes = new ObservableCollection<Component>(componentTypes);
            this._operationCompletedText = string.Format(ResXLocalization.GetString("MSG_OPERATION_COMPLETED"), operation);
            // Going through the setter rather than the field is what sends the caption message
            // during construction.
            this.CaptionText = operation;
        }

        public ObservableCollection<Component> ComponentTypes
        {
            get
            {
                return this._componentTypes;
            }

            set
            {
                this._componentTypes = value;
            }
        }

        public string OperationCompletedText
        {
            get
            {
                return this._operationCompletedText;
            }

            set
            {
                this._operationCompletedText = value;
            }
        }

        public string CaptionText
        {
            get
            {
                return this._captionText;
            }

            set
            {
                // Example: "Export" becomes "Export " followed by the localized completion word.
                // The setter raises no property-changed event, only the message.
                this._captionText = value + " " + ResXLocalization.GetString("TEXT_COMPLETE");
                Messenger.Default.Notify("CaptionTextMessage", (object)this._captionText);
            }
        }

        public bool ShowOnlyText
        {
            get
            {
                return this._showOnlyText;
            }

            set
            {
                this._showOnlyText = value;
                this.NotifyPropertyChanged(() => this.ShowOnlyText);
            }
        }
    }
}
