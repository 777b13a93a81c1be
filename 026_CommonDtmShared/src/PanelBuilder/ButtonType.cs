/*
 * Button combinations: OK, OK and Cancel, or Yes and No.
 */
namespace CommonDtmShared.PanelBuilder
{
    public enum ButtonType
    {
        OK,
        OK_CANCEL,
        YES_NO
    }
}
