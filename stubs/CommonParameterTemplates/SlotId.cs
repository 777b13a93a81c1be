// Stand-in for the common parameter templates' slot ids: the channels that a security policy goes to.
using System;

namespace CommonParameterTemplates
{
    [Flags]
    public enum SlotId
    {
        None = 0,
        Standard = 1,
        Secure = 2,
        CalPrmChannel = 4,
        OptionModulePrmChannel = 8,
        SLOT_1_6 = 16
    }
}
