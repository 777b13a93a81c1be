/*
 * Adapts ControlInfo to a check box: the write-only ControlChecked property turns a bool into
 * localized yes or no ControlText.
 */
namespace CommonDtmShared.Common
{
    using System;

    using CommonDtmShared.Properties;

    [Serializable]
    public class CheckBoxControlInfo : ControlInfo
    {
        public bool ControlChecked
        {
            set 
            { 
                ControlText = value ? Resource.StringYES : Resource.StringNO;
            }
        }
    }
}
