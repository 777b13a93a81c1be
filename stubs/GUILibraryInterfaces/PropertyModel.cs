// Stand-in for the GUI library's property model: the attribute a widget property is bound to.
namespace GUILibraryInterfaces.Common.PropertyModel
{
    /// <summary>How a bound property follows its attribute (the callers' spellings of "none" included).</summary>
    public enum OperationValue
    {
        nothing,
        NONE = nothing,
        No = nothing,
        Equal,
        Constant
    }

    /// <summary>A widget property bound to a model attribute by name and type.</summary>
    public class PSProperty
    {
        public string AttributeName { get; set; }
        public string AttributeType { get; set; }
        public OperationValue Operation { get; set; }
    }
}
