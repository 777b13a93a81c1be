/*
 * Serializable ControlInfo subclass that adds no members of its own.
 */
namespace CommonDtmShared.Common
{
    using System;

    [Serializable]
    public class SketchViewCtrlInfo : ControlInfo
    {
    }
}
