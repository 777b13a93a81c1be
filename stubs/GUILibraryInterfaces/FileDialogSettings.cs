// Stand-in for the GUI library's file dialog settings: what the frame's open or save dialog shows and the file the user picks.
namespace GUILibraryInterfaces.DialogBox
{
    /// <summary>The kind of file dialog ("OpenFileDialog", "SaveFileDialog"), its folder, file name and extension; SelectedFile is the user's file.</summary>
    public partial class FileDialogSettings
    {
        public FileDialogSettings(string dialogType, string initialDirectory, string fileName, string extension, bool multiSelect)
        {
            DialogType = dialogType;
            InitialDirectory = initialDirectory;
            FileName = fileName;
            Extension = extension;
            MultiSelect = multiSelect;
        }

        public string DialogType { get; private set; }

        public string InitialDirectory { get; private set; }

        public string FileName { get; private set; }

        public string Extension { get; private set; }

        public bool MultiSelect { get; private set; }

        /// <summary>The full path of the file the user picked.</summary>
        public string SelectedFile { get; set; }
    }
}
