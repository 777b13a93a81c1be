// Stand-in for the common parameter templates' node of a parameter selection tree (a menu with its parameters).
using System.Collections.Generic;

namespace CommonParameterTemplates
{
    /// <summary>A node of the tree a parameter selection dialog shows: a menu (parent node) or a parameter.</summary>
    public partial class ConfigureParams
    {
        /// <summary>The text shown.</summary>
        public string Node { get; set; }

        /// <summary>The parameter's id (or the menu group's).</summary>
        public string ParamId { get; set; }

        public bool IsParentNode { get; set; }

        /// <summary>The parameters of a menu.</summary>
        public List<ConfigureParams> ChileNodes { get; set; }
    }
}
