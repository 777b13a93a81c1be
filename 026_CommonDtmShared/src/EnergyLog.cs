/*
 * Serializable data holder for a labelled energy log chart: title, vertical and horizontal units,
 * and string-keyed points.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace CommonDtmShared
{
    [Serializable]
    public class EnergyLog
    {
        public string Label { get; set; }
        public string Title { get; set; }
        public string VUnit { get; set; }
        public string HUnit { get; set; }
        public Dictionary<string, string> Points { get; set; }
    }
}
