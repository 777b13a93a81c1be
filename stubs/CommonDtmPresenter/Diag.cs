// Stand-in for the common diagnostic presenter: the business side of a diagnostic panel of the drive.
using System.Globalization;
using GUIManager.Presenters;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using RENLAVO.SysDev.Architecture;

namespace CommonDtmPresenter.Diag
{
    /// <summary>
    /// The business presenter of a diagnostic panel. Its device is the drive, whose parent (the system device) holds
    /// the link to the drive and the connection state; parameters are those of the drive's DeviceParameters model.
    /// </summary>
    public partial class DiagCommonPresenter : BaseBusinessPresenter
    {
        private const string DriveDevicePath = "#DEV#Drive#DeviceModule.DD.Device";
        private const string DriveModelPath = "#DEV#Drive#DeviceModule.CD.ParameterModel";

        /// <summary>The drive device, or null when the topology has none.</summary>
        protected IDeviceBrick DeviceBrick
        {
            get { return kernel?.ElementsProvider.GetElement<RENLAVO.SysDev.Architecture.DeviceBrick>(kernel.DomainId + DriveDevicePath); }
        }

        /// <summary>The path of a parameter's value in the drive's model.</summary>
        protected virtual string GetParameterPath(string configurationName, string parameterName)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}{1}|MDL#DeviceParameters|CFG#{2}|PRM#{3}|ATB#Value",
                                 kernel.DomainId, DriveModelPath, configurationName, parameterName);
        }

        /// <summary>The value attribute of a parameter of the drive's RAM configuration; null when there is none.</summary>
        protected IAttribute GetAttribute(string parameterName)
        {
            return kernel.ElementsProvider.GetElement(GetParameterPath("RAM", parameterName)) as IAttribute;
        }

        /// <summary>A group of the drive's DeviceParameters model; null when there is none.</summary>
        protected IGroup GetGroup(string groupId)
        {
            ParametersManagerBrick drive = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + DriveModelPath);
            return drive?.GetModel("DeviceParameters")?.GetGroup(groupId);
        }

        /// <summary>
        /// A value of a parameter as "code|0x…": the code that names the value among the parameter's possible values (the
        /// number itself when none does), then the value in hexadecimal.
        /// </summary>
        protected string GetCodeAndHexString(string parameterName, string configurationName, int value)
        {
            var attribute = kernel.ElementsProvider.GetElement(GetParameterPath(configurationName, parameterName)) as Attribute;
            string code = attribute?.CodeForValue(value) ?? value.ToString(CultureInfo.InvariantCulture);
            return code + "|0x" + value.ToString("X4", CultureInfo.InvariantCulture);
        }
    }
}
