/*
 * Base for control descriptions, holding an id, display text and a tag string.
 */
namespace CommonDtmShared.Common
{
    public class ControlInfo
    {
        public string ControlID { get; set; }

        public string ControlText { get; set; }

        public string ControlTag { get; set; }
    }
}
