// Stand-in for the frame's dependencies engine: named groups of parameter dependencies, enabled or not.
using System.Collections.Generic;

namespace RENLAVO.SysDev.Architecture
{
    /// <summary>The groups of dependency rules of the system and whether each one is applied.</summary>
    public class DependenciesEngine
    {
        private readonly Dictionary<string, bool> enabledByGroup = new Dictionary<string, bool>();

        /// <summary>Adds a group of rules, applied from the start.</summary>
        public void AddGroup(string groupId)
        {
            enabledByGroup[groupId] = true;
        }

        public bool GroupExists(string groupId)
        {
            return groupId != null && enabledByGroup.ContainsKey(groupId);
        }

        public void DisableDependencies(string groupId)
        {
            if (GroupExists(groupId)) enabledByGroup[groupId] = false;
        }

        public void EnableDependencies(string groupId)
        {
            if (GroupExists(groupId)) enabledByGroup[groupId] = true;
        }
    }

    public partial class SystemDeviceBrick
    {
        /// <summary>The dependencies engine of the system; it holds the groups of rules the frame adds.</summary>
        public readonly DependenciesEngine dependenciesEngine = new DependenciesEngine();
    }
}
