// Stand-in for the GUI device library's safety pop-up: what a safety warning shows.
namespace GUIDeviceLibrary.SafetyPopup
{
    /// <summary>The content of a safety warning: its kind, title, buttons and statements.</summary>
    public partial class SafetyParams
    {
        public enum eSafetyType
        {
            Danger,
            Warning,
            Caution
        }

        public enum ePopupButtonType
        {
            OkCancel,
            Ok
        }

        public SafetyParams(eSafetyType safetyType, string title, ePopupButtonType buttons, string statementOfHazard,
                            string statementOfAvoidance, string statementOfConsequence, string additionalText)
        {
            SafetyType = safetyType;
            Title = title;
            Buttons = buttons;
            StatementOfHazard = statementOfHazard;
            StatementOfAvoidance = statementOfAvoidance;
            StatementOfConsequence = statementOfConsequence;
            AdditionalText = additionalText;
        }

        public eSafetyType SafetyType { get; private set; }
        public string Title { get; private set; }
        public ePopupButtonType Buttons { get; private set; }
        public string StatementOfHazard { get; private set; }
        public string StatementOfAvoidance { get; private set; }
        public string StatementOfConsequence { get; private set; }
        public string AdditionalText { get; private set; }
    }
}
