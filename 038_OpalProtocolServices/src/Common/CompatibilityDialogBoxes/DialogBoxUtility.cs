namespace OpalProtocolServices.Common.CompatibilityDialogBoxes
{
    /// <summary>
    /// The buttons of the firmware-compatibility dialogs ("CompatHyperlinkConfirmationId", "CompatConfirmationId").
    /// </summary>
    public static class DialogBoxUtility
    {
        public enum DialogBoxStyle
        {
            OK = 0
        }
    }
}
