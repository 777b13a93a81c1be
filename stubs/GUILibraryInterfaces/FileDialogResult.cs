// Stand-in for the GUI library's file dialog result: how the frame's open or save dialog was closed.
namespace GUILibraryInterfaces.DialogBox
{
    /// <summary>The first item of FunctionsManagerBrick.DisplayFileDialogBox's result.</summary>
    public enum FileDialogResult
    {
        Cancel = 0,
        OK = 1
    }
}
