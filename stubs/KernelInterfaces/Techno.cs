// Stand-in for the kernel interfaces' dataset-change kinds that file validations report.
using System;

namespace KernelInterfaces.Techno
{
    /// <summary>The kinds of change that a dataset brings; they add up as flags (None and NoChange are one).</summary>
    [Flags]
    public enum TypeOfDatasetChange
    {
        None = 0,
        NoChange = 0,
        StartingParameter = 1,
        Numeric = 2,
        CommunicationData = 4,
        ConfigurationModified = 8,
        FlyingObjectDictionary = 16
    }
}
