/*
 * Holds the state of an import and notifies subscribers. Setting ImportCompleted or Status raises
 * OnImportStatusDataChanged with empty EventArgs on every assignment, even when the value is
 * unchanged. CanbeImportedToDevice changes silently.
 */
using System;
namespace CommonDtmShared
{
    public class ImportStatusData
    {

        private bool importCompleted;
        private bool canbeImportedToDevice;
        private string status;
        public event OnImportStatusDataChanged OnImportStatusDataChanged;
        public bool CanbeImportedToDevice
        {
            get
            {
                return canbeImportedToDevice;
            }
            set
            {
                canbeImportedToDevice = value;
            }
        }
        public bool ImportCompleted
        {
            get
            {
                return importCompleted;
            }
            set
            {
                // The field is assigned before the event fires, so handlers that read the property
                // see the new value.
                importCompleted = value;
                // With no subscribers the event is null and nothing is raised.
                if (this.OnImportStatusDataChanged != null)
                {
                    this.OnImportStatusDataChanged(this, new EventArgs());
                }
            }
        }
        public string Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
                if (this.OnImportStatusDataChanged != null)
                {
                    this.OnImportStatusDataChanged(this, new EventArgs());
                }
            }
        }
    }
}
