// Stand-in for the frame's functions manager: its open and save file dialogs, answered by the run.
using System.IO;
using ArchitectureLayer.Architecture;
using GUILibraryInterfaces.DialogBox;

namespace DD.FM.Architecture
{
    public partial class FunctionsManagerBrick
    {
        /// <summary>
        /// The file dialog: the run's answer is the file the user picks (its full path becomes SelectedFile) and the
        /// result is {1, settings}; "Cancel" or no answer closes it, {0, settings}.
        /// </summary>
        public object[] DisplayFileDialogBox(FileDialogSettings settings)
        {
            string answer = (Kernel as Kernel)?.NextDialogAnswer();
            if (string.IsNullOrEmpty(answer) || answer == "Cancel")
            {
                return new object[] { 0, settings };
            }
            settings.SelectedFile = Path.GetFullPath(answer);
            Kernel.ServicesManager.NotifyEvent("FileDialog", settings.DialogType + ": " + settings.SelectedFile);
            return new object[] { 1, settings };
        }
    }
}
