/*
 * Serializable holder of strings naming one diagnostic control (its configuration, parameter,
 * attribute, path and label) and its current value; it has no behaviour.
 */
using System;

namespace CommonDtmShared.Ethernet
{
    /// <summary>
    /// Diagnostic control information shared to UI.
    /// </summary>
    [Serializable]
    public class DiagControlInfo
    {
        public string Id { get; set; }

        public string ConfigurationName { get; set; }

        public string ParameterName { get; set; }

        public string AttributeName { get; set; }

        public string Value { get; set; }

        public string FullPath { get; set; }

        public string Label { get; set; }
    }
}
