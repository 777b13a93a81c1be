// Stand-in for the GUI library's file dialog settings: what an open or save dialog shows and the file chosen.
namespace GUILibraryInterfaces.DialogBox
{
    /// <summary>An open ("OpenFileDialog") or save ("SaveFileDialog") dialog: its folder, file name and filter; SelectedFile once chosen.</summary>
    public partial class FileDialogSettings
    {
        public FileDialogSettings(string dialogType, string initialDirectory, string fileName, string filter, bool multiselect)
        {
            DialogType = dialogType;
            InitialDirectory = initialDirectory;
            FileName = fileName;
            Filter = filter;
            Multiselect = multiselect;
        }

        public string DialogType { get; private set; }
        public string InitialDirectory { get; private set; }
        public string FileName { get; private set; }
        public string Filter { get; private set; }
        public bool Multiselect { get; private set; }

        /// <summary>The full path of the file chosen.</summary>
        public string SelectedFile { get; set; }
    }
}
