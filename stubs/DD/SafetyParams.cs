// Stand-in for the frame's safety parameters: the kinds of safety pop-up and their sets of buttons.
namespace DD.FM.Architecture.SafetyParams
{
    public enum eSafetyType
    {
        DialogBox,
        PS_HAZARD_PRECAUTION
    }

    public enum ePopupButtonType
    {
        Ok,
        OkCancel,
        YesNoCancel,
        ViewAndSend,
        ViewAndSendAndCancel
    }
}
