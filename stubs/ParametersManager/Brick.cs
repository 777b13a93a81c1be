// Stand-in for the frame's parameters manager brick and its port: models loaded from plain XML in data/,
// elements found by their path (MDL#…|CFG#…|PRM#…|ATB#…).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Architecture
{
    public partial interface IParametersManagerPort
    {
        IExtendedAttribute GetAttribute(string path);
        IModel GetModel(string modelId);
        List<IModel> GetModels();
        object GetElement(string path);
    }

    /// <summary>The port the parts use to reach a parameters manager brick.</summary>
    public partial class ParametersManagerPort : IParametersManagerPort
    {
        protected readonly ParametersManagerBrick parametersManagerBrick;

        public ParametersManagerPort(ParametersManagerBrick brick, IArchitectureElement owner)
        {
            parametersManagerBrick = brick;
            Owner = owner;
        }

        public IArchitectureElement Owner { get; private set; }

        public ParametersManagerBrick Brick { get { return parametersManagerBrick; } }

        public IExtendedAttribute GetAttribute(string path)
        {
            return parametersManagerBrick.GetElement(path) as IExtendedAttribute;
        }

        public IModel GetModel(string modelId)
        {
            return parametersManagerBrick.GetModel(modelId);
        }

        public List<IModel> GetModels()
        {
            return parametersManagerBrick.GetModels();
        }

        public object GetElement(string path)
        {
            return parametersManagerBrick.GetElement(path);
        }
    }

    /// <summary>
    /// A parameters manager: its models, created by the host from a configuration document that names the
    /// model files; the host then calls the lifecycle in its order (load configuration, init, project data).
    /// </summary>
    public partial class ParametersManagerBrick : IArchitectureElement, IAccessible, IPathResolver
    {
        protected IKernel kernel;
        private readonly List<Model> models = new List<Model>();

        public IParametersManagerPort parameterManagerPort;

        public string Id { get; private set; }

        public IKernel Kernel { get { return kernel; } }

        /// <summary>The host's part: the kernel and the element id, before the configuration is loaded.</summary>
        public void Attach(IKernel hostKernel, string elementId)
        {
            kernel = hostKernel;
            Id = elementId;
        }

        public void LoadConfiguration(XmlDocument configDocument)
        {
            DoLoadConfiguration(configDocument);
        }

        public void Init()
        {
            DoInit();
        }

        public void LoadData(XmlElement dataElement)
        {
            LoadingData(dataElement);
        }

        /// <summary>Loads each &lt;Model file="…"/&gt; of the configuration (paths inside data/) and makes the port.</summary>
        protected virtual void DoLoadConfiguration(XmlDocument configDocument)
        {
            foreach (XmlElement modelFile in configDocument.DocumentElement.SelectNodes("Model[@file]"))
            {
                string path = kernel != null ? kernel.GetFullAbsoluteDataPath(modelFile.GetAttribute("file")) : modelFile.GetAttribute("file");
                LoadModels(path);
            }
            if (parameterManagerPort == null)
            {
                parameterManagerPort = new ParametersManagerPort(this, this);
            }
        }

        protected virtual void DoInit()
        {
            OnInitialize();
        }

        protected virtual void LoadingData(XmlElement dataElement)
        {
        }

        public IModel GetModel(string modelId)
        {
            return models.FirstOrDefault(m => m.Id == modelId);
        }

        public List<IModel> GetModels()
        {
            return models.Cast<IModel>().ToList();
        }

        public object GetElement(string path)
        {
            return ResolvePath(path);
        }

        /// <summary>Follows a path MDL#m|CFG#c…|PRM#p|ATB#a (or GRP#g…); a trailing PPT#x gives the property text.</summary>
        public object ResolvePath(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            object current = this;
            foreach (string segment in path.Split('|'))
            {
                if (segment.Length < 4 || segment[3] != '#') return null;
                string kind = segment.Substring(0, 3);
                string id = segment.Substring(4);
                switch (kind)
                {
                    case "MDL": current = (current as ParametersManagerBrick)?.GetModel(id); break;
                    case "CFG":
                        current = FindConfiguration(current, id);
                        break;
                    case "GRP":
                        current = current is IModel groupModel ? groupModel.GetGroup(id) : (current as IGroup)?.GetSubgroup(id);
                        break;
                    case "PRM":
                        current = current is IConfiguration configuration ? configuration.GetParameter(id) : (current as IGroup)?.GetParameter(id);
                        break;
                    case "ATB":
                        current = current is IParameter parameter ? parameter.GetAttribute(id)
                                : current is IConfiguration owner ? owner.GetAttribute(id)
                                : (object)(current as IGroup)?.GetAttribute(id);
                        break;
                    case "PPT": current = (current as IExtendedAttribute)?.GetProperty(id); break;
                    default: return null;
                }
                if (current == null) return null;
            }
            return current;
        }

        /// <summary>
        /// Reads a model file: &lt;Models&gt;&lt;Model id&gt; with nested &lt;Configuration id&gt;, &lt;Parameter id&gt;,
        /// &lt;Attribute id type value&gt; (with &lt;Property id value [type]/&gt; and &lt;Value code label/&gt;) and &lt;Group&gt;.
        /// On a Parameter, every XML attribute but id/type/address is an attribute of that id and the given type.
        /// </summary>
        public void LoadModels(string path)
        {
            var document = new XmlDocument();
            document.Load(path);
            foreach (XmlElement modelElement in document.DocumentElement.SelectNodes("Model"))
            {
                Model model = models.FirstOrDefault(m => m.Id == modelElement.GetAttribute("id"));
                if (model == null)
                {
                    model = new Model(modelElement.GetAttribute("id"), null) { PMId = Id };
                    models.Add(model);
                }
                foreach (XmlElement child in modelElement.ChildNodes.OfType<XmlElement>())
                {
                    if (child.Name == "Configuration")
                    {
                        Configuration known = model.GetConfiguration(child.GetAttribute("id")) as Configuration;
                        if (known == null) model.AddConfiguration(ReadConfiguration(child, null));
                        else ReadConfiguration(child, known);
                    }
                }
                foreach (XmlElement child in modelElement.ChildNodes.OfType<XmlElement>())
                {
                    if (child.Name == "Group") model.AddGroup(ReadGroup(child, model));
                }
                LoadFiles(model, modelElement);
            }
        }

        /// <summary>A configuration, or more content for one that an earlier model file gave (the files add up).</summary>
        private static Configuration ReadConfiguration(XmlElement element, Configuration configuration)
        {
            configuration = configuration ?? new Configuration(element.GetAttribute("id"), null);
            foreach (XmlElement child in element.ChildNodes.OfType<XmlElement>())
            {
                switch (child.Name)
                {
                    case "Configuration":
                        Configuration known = configuration.GetSubConfiguration(child.GetAttribute("id")) as Configuration;
                        if (known == null) configuration.AddSubConfiguration(ReadConfiguration(child, null));
                        else ReadConfiguration(child, known);
                        break;
                    case "Parameter":
                        Parameter parameter = ReadParameter(child);
                        if (configuration.GetParameter(parameter.Id) is Parameter given)
                        {
                            // A parameter that another model file gave: its attributes add up, none is given twice.
                            foreach (Attribute attribute in parameter.GetAttributes())
                            {
                                if (given.GetAttribute(attribute.Id) != null)
                                {
                                    throw new InvalidDataException("Attribute given twice: " + given.Path + "|ATB#" + attribute.Id);
                                }
                                given.AddAttribute(attribute);
                            }
                        }
                        else
                        {
                            configuration.AddParameter(parameter);
                        }
                        break;
                    case "Attribute": configuration.AddAttribute(ReadAttribute(child, null)); break;
                }
            }
            return configuration;
        }

        private static readonly string[] ParameterKeys = { "id", "type", "address", "dataType", "class" };

        /// <summary>A parameter of the class the XML names (a parameter template such as DeviceParameter), else Parameter.</summary>
        private static Parameter ReadParameter(XmlElement element)
        {
            string className = element.GetAttribute("class");
            Type parameterType = className.Length == 0 ? typeof(Parameter)
                : AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null)
                  ?? throw new InvalidDataException("Unknown parameter class " + className);
            var parameter = (Parameter)Activator.CreateInstance(parameterType, element.GetAttribute("id"), null);
            string type = element.GetAttribute("type");
            foreach (XmlAttribute xmlAttribute in element.Attributes)
            {
                if (ParameterKeys.Contains(xmlAttribute.Name))
                {
                    parameter.SetProperty(xmlAttribute.Name, xmlAttribute.Value);
                }
                else
                {
                    Attribute attribute = CreateAttribute(xmlAttribute.Name, type);
                    attribute.ChangeFrom(null, xmlAttribute.Value, false);
                    attribute.Modified = false;
                    parameter.AddAttribute(attribute);
                }
            }
            foreach (XmlElement child in element.SelectNodes("Attribute"))
            {
                parameter.AddAttribute(ReadAttribute(child, type));
            }
            return parameter;
        }

        private static Attribute ReadAttribute(XmlElement element, string defaultType)
        {
            string type = element.HasAttribute("type") ? element.GetAttribute("type") : defaultType;
            Attribute attribute = CreateAttribute(element.GetAttribute("id"), type);
            foreach (XmlElement value in element.SelectNodes("Value"))
            {
                attribute.AddPossibleValue(value.GetAttribute("code"), value.GetAttribute("label"), value.GetAttribute("value"));
            }
            foreach (XmlElement property in element.SelectNodes("Property"))
            {
                attribute.SetProperty(property.GetAttribute("id"), property.GetAttribute("value"), property.GetAttribute("type"));
            }
            attribute.ChangeFrom(null, element.GetAttribute("value"), false);
            attribute.Modified = false;
            return attribute;
        }

        /// <summary>An attribute of the class named by the type ("UInt16" gives UInt16Attribute, "UInt16Enum" the enumeration); String by default.</summary>
        public static Attribute CreateAttribute(string id, string type)
        {
            if (string.IsNullOrEmpty(type)) type = "String";
            Type attributeType = new[] { "", "Enum.", "Mixed." }.Select(space => typeof(Attribute).Assembly.GetType("ParametersManager.Valorizations.Attributes." + space + type + "Attribute")).FirstOrDefault(t => t != null);
            if (attributeType == null) throw new InvalidDataException("Unknown attribute type " + type);
            return (Attribute)Activator.CreateInstance(attributeType, id, null);
        }

        /// <summary>A group: parameters="CFG#RAM|PRM#ACC …" (paths inside the model), nested groups and attributes.</summary>
        private static Group ReadGroup(XmlElement element, Model model)
        {
            var group = new Group(element.GetAttribute("id"), null);
            foreach (string parameterPath in element.GetAttribute("parameters").Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
            {
                object current = model;
                foreach (string segment in parameterPath.Split('|'))
                {
                    string id = segment.Substring(4);
                    current = segment.StartsWith("CFG#")
                        ? (current is IModel m ? m.GetConfiguration(id) : (object)(current as IConfiguration)?.GetSubConfiguration(id))
                        : (current as IConfiguration)?.GetParameter(id);
                }
                if (current is IParameter parameter) group.AddParameter(parameter);
                else throw new InvalidDataException("Unknown parameter " + parameterPath + " in group " + group.Id);
            }
            foreach (XmlElement child in element.ChildNodes.OfType<XmlElement>())
            {
                if (child.Name == "Group") group.AddSubGroup(ReadGroup(child, model));
                else if (child.Name == "Attribute") group.AddAttribute(ReadAttribute(child, null));
            }
            return group;
        }
    }
}
