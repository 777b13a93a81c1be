/*
 * Holds enums for parameter sets, sketch view control kinds and value control kinds.
 */
namespace CommonDtmShared.Common
{
    using System;

    /// <summary>
    /// The integer value becomes the digit after S in Utilities.BuildSxyzParameterId, so None gives
    /// ids that start with S0.
    /// </summary>
    public enum ParameterSet
    {
        None = 0,

        Set1 = 1,

        Set2 = 2,

        Set3 = 3
    }

    [Serializable]
    public enum SketchviewUserControlType
    {
        Unassigned,

        LabelUp,

        LabelDown,

        Numeric,

        Generic
    }

    [Serializable]
    public enum ValueControlType
    {
        Unassigned,

        Combobox,

        NumericUpDown,

        Radio,

        TextBox,
        
        DateTimePicker,

        IPAddress,
        TextBoxReadonly,
        
        RichTextBox,

        WatermarkedTextBox,

        SimpleCommand
    }
}
