/*
 * Looks up the "DpacSupportedParameters" group once from the device model and applies it to a
 * presenter's groups. It either attaches the group as a subgroup of the possible parameters, or
 * detaches it and removes its parameters from the selection by Id.
 */
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;

namespace OpalDrivePanelPresenters.OperateV2
{
    public class OperateDpacOptionBoardParametersHandler
    {
        private IModel _deviceModel;
        public IGroup dpacOptionBoardGroup;
        private const string DpacOptionBoardGroupId = "DpacSupportedParameters";

        public OperateDpacOptionBoardParametersHandler(IModel deviceModel)
        {
            _deviceModel = deviceModel;
            // Null when the model is null or has no group with this id.
            dpacOptionBoardGroup = _deviceModel?.GetGroup(DpacOptionBoardGroupId);
        }

        /// <summary>
        /// The subgroup is removed by id, and each selected parameter whose Id matches a DPAC
        /// parameter is removed from the selection.
        /// </summary>
        public void RemoveDpacParametersFromGroup(IGroup PossibleParameterGroup, IGroup SelectedParameterGroup)
        {
            if (PossibleParameterGroup != null)
            {
                PossibleParameterGroup.RemoveSubGroup(DpacOptionBoardGroupId);
            }
            if (SelectedParameterGroup != null)
            {
                foreach (var param in SelectedParameterGroup.GetParameters())
                {
                    foreach (var dpacParam in dpacOptionBoardGroup.GetParameters())
                    {
                        if (param.Id == dpacParam.Id)
                        {
                            SelectedParameterGroup.RemoveParameter(dpacParam.Id);
                        }
                    }
                }
            }
        }

        public void AddSubGroupToGroup(IGroup PossibleParameterGroup)
        {
            if (PossibleParameterGroup != null)
            {
                PossibleParameterGroup.AddSubGroup(dpacOptionBoardGroup);
            }
        }
    }
}
