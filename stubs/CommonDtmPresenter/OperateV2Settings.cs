// Stand-in for the common DTM presenters' operate (V2) settings panel: the drive settings it offers and shows.
using OperateV2.Model;
using ParametersManager.Valorizations.Groups;

namespace CommonDtmPresenter.OperateV2.Settings
{
    /// <summary>The drive settings panel: the supported settings, and the ones shown.</summary>
    public partial class SketchViewSettingBusinessPresenter : ParameterGroupBusinessPresenter
    {
        protected override IGroup GetPossibleParameterGroup()
        {
            return DeviceModel.GetGroup("OperateSettingsSupportedParameters");
        }

        protected override IGroup GetSelectedParameterGroup()
        {
            return DeviceModel.GetGroup("OperateSettingsCurrentParameters");
        }
    }
}
