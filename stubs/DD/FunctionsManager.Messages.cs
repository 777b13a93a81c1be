// Stand-in for the frame's functions manager: its message boxes (icon, style, buttons, title and lines of text).
using System;
using System.Collections.Generic;
using System.Linq;
using ArchitectureLayer.Architecture;
using DD.FM;

namespace DD.FM
{
    /// <summary>The icon of a message box, under each spelling the parts use.</summary>
    public enum MsgIco
    {
        Warning,
        MSGICO_WARNING = Warning,
        icWarning = Warning,
        Information,
        MSGICO_INFORMATION = Information,
        icInformation = Information,
        INFORMATION = Information,
        icError,
        Question
    }

    /// <summary>The style of a message box; btOK (OK, Information) is the style with the OK button alone.</summary>
    public enum MsgStyle
    {
        SystemModal,
        None,
        MSGSTYLE_CUSTOM,
        btOK,
        OK = btOK,
        Information = btOK,
        OkCancel,
        YesNoCancel,
        RETURNCANCEL,
        MsgStyle_YES,
        MsgStyle_RETRY,
        Default,
        Warning
    }

    /// <summary>The buttons of a message box; the answer is one of them.</summary>
    [Flags]
    public enum MsgBt
    {
        BTOk_Ok = 1,
        OK = BTOk_Ok,
        MSGBT_OK = BTOk_Ok,
        Ok = BTOk_Ok,
        Btn_OK = BTOk_Ok,
        BTOK = BTOk_Ok,
        btCancel = 2,
        BTCANCEL = btCancel,
        Yes = 4,
        No = 8
    }

    /// <summary>How a message box looks: icon, style, buttons and title.</summary>
    public partial class MsgConf
    {
        public MsgConf(MsgIco icon, MsgStyle style, MsgBt buttons, string title)
        {
            Icon = icon;
            Style = style;
            Buttons = buttons;
            Title = title;
        }

        public MsgIco Icon { get; private set; }

        public MsgStyle Style { get; private set; }

        public MsgBt Buttons { get; private set; }

        public string Title { get; private set; }
    }
}

namespace DD.FM.Architecture
{
    public partial class FunctionsManagerBrick
    {
        /// <summary>
        /// Shows a message box: the run's answer is the button pressed (by its name) when the box has it, else the
        /// first button is pressed. The box and the answer are told to the kernel's notices.
        /// </summary>
        public MsgBt DisplayMessageDialogBox(MsgConf configuration, List<string> messages)
        {
            MsgBt[] buttons = Enum.GetValues(typeof(MsgBt)).Cast<MsgBt>().Where(b => configuration.Buttons.HasFlag(b)).ToArray();
            string answer = (Kernel as Kernel)?.NextDialogAnswer();
            MsgBt pressed = buttons.FirstOrDefault(b => b.ToString() == answer);
            if (!buttons.Contains(pressed)) pressed = buttons.FirstOrDefault();
            Kernel.ServicesManager.NotifyEvent("MessageBox", configuration.Title + ": " + string.Join(" ", messages ?? new List<string>()) + " [" + pressed + "]");
            return pressed;
        }
    }
}
