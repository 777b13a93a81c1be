// Stand-in for the parameters manager's elements as panels use them: the manager a parameter belongs to, groups kept by panels, enumeration labels.
using System.Collections.Generic;
using System.Linq;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Valorizations.Model
{
    public partial interface IModel
    {
        string PMId { get; }
    }

    public partial class Model
    {
        /// <summary>The element id of the parameters manager that holds the model.</summary>
        public string PMId { get; set; }
    }
}

namespace ParametersManager.Valorizations.Parameters
{
    public partial interface IParameter
    {
        string PMId { get; }
    }

    public partial class Parameter
    {
        /// <summary>The element id of the parameters manager that holds the parameter: "{PMId}|{Path}" names it in the kernel.</summary>
        public string PMId
        {
            get
            {
                IElement element = this;
                while (element != null && !(element is IModel)) element = element.Parent;
                return (element as IModel)?.PMId;
            }
        }
    }
}

namespace ParametersManager.Valorizations.Groups
{
    public delegate void GroupModifiedStateHandler(IGroup group, bool modified);

    public partial interface IGroup
    {
        event GroupModifiedStateHandler OnGroupModifiedStateChange;
        void AddParameter(IParameter parameter, string localId);
        void RemoveParameter(string parameterId);
    }

    public partial class Group
    {
        private GroupModifiedStateHandler groupModifiedStateChange;

        /// <summary>Raised with true when a parameter or sub-group joins or leaves the group, or when it is cleared.</summary>
        public event GroupModifiedStateHandler OnGroupModifiedStateChange
        {
            add
            {
                if (groupModifiedStateChange == null)
                {
                    OnParameterAdded += (group, parameter) => groupModifiedStateChange?.Invoke(this, true);
                    OnParameterRemoved += (group, parameter) => groupModifiedStateChange?.Invoke(this, true);
                    OnSubGroupAdded += (group, subGroup) => groupModifiedStateChange?.Invoke(this, true);
                    OnSubGroupRemoved += (group, subGroup) => groupModifiedStateChange?.Invoke(this, true);
                    OnGroupCleared += group => groupModifiedStateChange?.Invoke(this, true);
                }
                groupModifiedStateChange += value;
            }
            remove
            {
                groupModifiedStateChange -= value;
            }
        }

        /// <summary>Adds a parameter that the group knows by its id in the group (its own id here).</summary>
        public void AddParameter(IParameter parameter, string localId)
        {
            AddParameter(parameter);
        }

        public void RemoveParameter(string parameterId)
        {
            IParameter parameter = GetParameter(parameterId);
            if (parameter != null) RemoveParameter(parameter);
        }
    }
}

namespace ParametersManager.Valorizations.Attributes.Enum
{
    public partial interface IEnumerableAttribute
    {
        IList<string> GetPossibleDisplayedValues();
    }
}

namespace ParametersManager.Valorizations.Attributes
{
    public partial class Attribute
    {
        /// <summary>The labels of the possible values, in their order.</summary>
        public IList<string> GetPossibleDisplayedValues()
        {
            return PossibleValues.Values.ToList();
        }
    }
}

namespace ParametersManager.Valorizations.Parameters
{
    public partial interface ICustomParameter
    {
        bool HasAttribute(string attributeId);
    }

    public partial class Parameter
    {
        public bool HasAttribute(string attributeId)
        {
            return GetAttribute(attributeId) != null;
        }
    }
}
