// Stand-in for the parameters manager: the code naming a value of an enumeration, 64-bit words, and a model given as XML by a panel.
using System.IO;
using System.Xml;

namespace ParametersManager.Valorizations.Attributes
{
    public partial class Attribute
    {
        /// <summary>The code that names this value among the attribute's possible values; null when none does.</summary>
        public string CodeForValue(object value)
        {
            return CodeOf(value);
        }
    }

    /// <summary>A 64-bit word (the safety module's password word).</summary>
    public class UInt64Attribute : Attribute
    {
        public UInt64Attribute(string id, IElement parent) : base(id, parent, typeof(ulong)) { }
    }
}

namespace ParametersManager.Architecture
{
    public partial class ParametersManagerBrick
    {
        /// <summary>Adds the model given as XML (a &lt;Model id&gt; element in the form of the model files).</summary>
        public void LoadModelFromResource(string modelXml)
        {
            var document = new XmlDocument();
            document.LoadXml("<Models>" + modelXml + "</Models>");
            string file = Path.GetTempFileName();
            try
            {
                document.Save(file);
                LoadModels(file);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
