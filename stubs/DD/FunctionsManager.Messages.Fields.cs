// Stand-in for the frame's functions manager: a message box's look set member by member (default button, style, icon, title).
namespace DD.FM
{
    public partial class MsgConf
    {
        public MsgConf()
        {
        }

        /// <summary>The button the box answers with (its buttons).</summary>
        public MsgBt defaultResultButton
        {
            get { return Buttons; }
            set { Buttons = value; }
        }

        public MsgStyle buttonsList
        {
            get { return Style; }
            set { Style = value; }
        }

        public MsgIco iconType
        {
            get { return Icon; }
            set { Icon = value; }
        }

        public string title
        {
            get { return Title; }
            set { Title = value; }
        }
    }
}
