// Stand-in for the frame's functions manager: its open and save file dialogs.
using System.IO;
using ArchitectureLayer.Architecture;
using GUILibraryInterfaces.DialogBox;

namespace DD.FM.Architecture
{
    public partial class FunctionsManagerBrick
    {
        /// <summary>
        /// A file dialog answered from the run: the answer is the file chosen (a relative name is taken in the dialog's
        /// folder), "Cancel" cancels; with no answer the default button, OK with the dialog's own file name when it has
        /// one, else Cancel. Returns {DialogBoxResult as int, the settings with SelectedFile}.
        /// </summary>
        public object[] DisplayFileDialogBox(FileDialogSettings settings)
        {
            string answer = (Kernel as Kernel)?.NextDialogAnswer() ?? settings.FileName;
            if (string.IsNullOrEmpty(answer) || answer == "Cancel")
            {
                return new object[] { (int)DialogBoxResult.Cancel, settings };
            }
            settings.SelectedFile = Path.Combine(settings.InitialDirectory ?? string.Empty, answer);
            return new object[] { (int)DialogBoxResult.OK, settings };
        }
    }
}
