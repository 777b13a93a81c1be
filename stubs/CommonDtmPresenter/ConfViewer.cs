// Stand-in for the configuration viewer's common presenter types: the element path a member names.
using System;

namespace CommonDtmPresenter.Module.ConfViewer.Common
{
    /// <summary>Marks a member with the element path (after the domain id) of the element it stands for.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class ElementPathAttribute : Attribute
    {
        public ElementPathAttribute(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }
}
