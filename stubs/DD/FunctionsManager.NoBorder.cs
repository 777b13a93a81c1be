// Stand-in for the frame's functions manager: a complex dialog shown without the frame's border.
namespace DD.FM.Architecture
{
    public partial class FunctionsManagerBrick
    {
        /// <summary>The dialog registered under this id, as DisplayComplexDialogBox shows it (the border is the frame's look).</summary>
        public object[] DisplayComplexDialogBoxNoBorder(string dialogId, params object[] userData)
        {
            return DisplayComplexDialogBox(dialogId, userData);
        }
    }
}
