/*
 * Cell state flags whose nonzero values are distinct bits, so states combine by bitwise OR.
 */
using System;

namespace ExtGUILibrary.src.Controls.Syncfusion.ExtPSGridGrouping
{
    [Flags]
    public enum CellStates
    {
        None        = 0,
        CSValid     = 1,
        CSReadOnly  = 2,
        CSSelected  = 4,
        CSEdited    = 8,
    }
}
