// Stand-in for the parameters manager's services: attribute values converted between raw, displayed and edited text, and the modifications of the drive's parameters applied (written to a drive that is online) or cancelled.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ArchitectureLayer.Services;
using DriveTransportServices.DriveTransportTypes;
using KernelInterfaces.Techno;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using RENLAVO.SysDev.Architecture;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Services
{
    /// <summary>
    /// The parameters manager's service, reached by id ("ParametersManagerServices"): the first argument names the
    /// request (a PMServicesType, its number or its name), then the attribute (or its element path) and a text.
    /// Conversions answer [text]; ApplyActionRequest and CancelActionRequest answer [bool]. The modifications are the
    /// changed attributes of the parameters of the owner's sub-devices; applied while the drive is online (Synchronized
    /// "YES"), each modified value of a parameter with a logical address is written to the drive.
    /// </summary>
    public abstract class ParametersManagerServices : SynchronousService
    {
        public const string ParametersManagerServicesId = "ParametersManagerServices";
        private const string SynchronizedPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";
        private const string DtmModePath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#DtmMode";

        private readonly IDeviceBrick owner;
        private readonly Dictionary<IAttribute, object> valuesBeforeModification = new Dictionary<IAttribute, object>();
        private readonly Dictionary<IAttribute, string> pendingEditValues = new Dictionary<IAttribute, string>();
        private readonly HashSet<object> blockedBy = new HashSet<object>();

        /// <summary>How changes reach the drive: "DIRECT_MODE" (at once) or on apply.</summary>
        protected string dtmMode;

        /// <summary>The environment's Synchronized state: "YES" while the drive is online.</summary>
        protected IAttribute synchroModeAttr;

        /// <summary>Set when a value changed while notifications to the container were delayed.</summary>
        protected bool valueChangedWhenNotificationDelayed;

        protected ParametersManagerServices(IServiceOwner serviceOwner)
            : base(ParametersManagerServicesId, serviceOwner)
        {
            owner = serviceOwner as IDeviceBrick;
            synchroModeAttr = owner?.ExtraDataParametersManager?.GetAttribute(SynchronizedPath);
        }

        /// <summary>While true, the container is told of changes only once the delay ends.</summary>
        public bool DelayNotificationsToContainer { get; private set; }

        public override bool BeforeExecute()
        {
            dtmMode = owner?.ExtraDataParametersManager?.GetAttribute(DtmModePath)?.AsString();
            return base.BeforeExecute();
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            PMServicesType request;
            if (arguments == null || arguments.Length == 0 || !TryGetRequest(arguments[0], out request))
            {
                return null;
            }
            IAttribute attribute = arguments.Length > 1 ? arguments[1] as IAttribute ?? ElementPath.GetAttribute(arguments[1] as string, kernel) : null;
            string text = arguments.Length > 2 ? Convert.ToString(arguments[2], CultureInfo.InvariantCulture) : null;
            switch (request)
            {
                case PMServicesType.RawToDisplayed:
                case PMServicesType.GetDisplayModeValueFromRawValue:
                case PMServicesType.PM_GET_ATTRIBUTE_DISPLAY_VALUE:
                    return attribute == null ? null : new object[] { GetDisplayModeValueFromRawValue(attribute, text) };
                case PMServicesType.DisplayedToRaw:
                    return attribute == null ? null : new object[] { GetRawValueFromDisplayModeValue(attribute, text) };
                case PMServicesType.DISPLAY_MODE:
                    return attribute == null ? null : new object[] { GetDisplayModeValueOfAttribute(attribute) };
                case PMServicesType.SetValue:
                    if (attribute == null) return null;
                    pendingEditValues[attribute] = text;
                    return new object[] { true };
                case PMServicesType.UpdateRawValue:
                    string edited;
                    if (attribute == null || !pendingEditValues.TryGetValue(attribute, out edited)) return new object[] { false };
                    pendingEditValues.Remove(attribute);
                    return new object[] { WriteEditModeValueToAttribute(this, attribute, edited) };
                case PMServicesType.IndicatedAttributeCollection:
                    DelayNotifications(arguments.Length > 1 && arguments[1] is bool && !(bool)arguments[1]);
                    return new object[] { true };
                case PMServicesType.TypeOfDatasetChange:
                case PMServicesType.ValidateTypeOfDataSetChange:
                    kernel.ServicesManager.NotifyEvent("TypeOfDatasetChange", Convert.ToString(arguments.Length > 1 ? arguments[1] : GetTypeOfDatasetChange(), CultureInfo.InvariantCulture));
                    return new object[] { true };
                case PMServicesType.ApplyActionRequest:
                    return new object[] { ApplyActionRequest() };
                case PMServicesType.CancelActionRequest:
                    return new object[] { CancelActionRequest() };
                case PMServicesType.GetListOfModifiedParametersInfo:
                    return GetListOfModifiedParametersInfo();
                default:
                    return null;
            }
        }

        private static bool TryGetRequest(object argument, out PMServicesType request)
        {
            request = PMServicesType.DoSomethingElse;
            if (argument is PMServicesType) request = (PMServicesType)argument;
            else if (argument is int && Enum.IsDefined(typeof(PMServicesType), argument)) request = (PMServicesType)(int)argument;
            else if (!(argument is string) || !Enum.TryParse((string)argument, out request)) return false;
            return true;
        }

        /// <summary>Applies the modifications: the before, apply and after steps, in this order, each once the one before agreed.</summary>
        public bool ApplyActionRequest()
        {
            return OnBeforeApplyActionRequest() && OnApplyActionRequest() && OnAfterApplyActionRequest();
        }

        public bool CancelActionRequest()
        {
            return OnCancelActionRequest();
        }

        protected virtual bool OnBeforeApplyActionRequest()
        {
            return true;
        }

        /// <summary>
        /// Online, each modified value of a parameter with a logical address is written to the drive (those the drive
        /// refuses are shown and stay modified); the others are applied in the model. Offline, all are applied.
        /// </summary>
        protected virtual bool OnApplyActionRequest()
        {
            List<IAttribute> modified = GetListOfModifiedParameters();
            var failed = new List<IAttribute>();
            if (synchroModeAttr != null && synchroModeAttr.AsString() == "YES")
            {
                foreach (IAttribute attribute in modified.Where(a => a.Id == "Value" && (a.Parent as IParameter)?.GetProperty("address") != null))
                {
                    if (!WriteToDrive(owner, attribute)) failed.Add(attribute);
                }
            }
            foreach (IAttribute attribute in modified.Except(failed))
            {
                attribute.ApplyChanges();
                valuesBeforeModification.Remove(attribute);
                OnAttributeValueChanged(this, attribute, true);
            }
            if (failed.Count > 0)
            {
                ShowErrorMessageWhenParametersWritingToTheDeviceFailed(failed);
            }
            return failed.Count == 0;
        }

        /// <summary>Writes a parameter's value to the drive at the parameter's address; false when it has none or the drive refuses.</summary>
        internal static bool WriteToDrive(IDeviceBrick owner, IAttribute attribute)
        {
            ushort address;
            uint value;
            if (!ushort.TryParse(((IParameter)attribute.Parent).GetProperty("address"), out address)
                || !uint.TryParse(Attribute.Format(attribute.AsObject()), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return false;
            }
            var values = new Dictionary<ushort, WriteParamArgs> { [address] = new WriteParamArgs { type = eType.Signed32, value = value } };
            object[] result = owner?.ProtocolsManager?.ExecuteCommunicationService("WriteParamsNonCons", new object[] { values });
            return result != null && result.Length > 0 && result[0] is bool && (bool)result[0];
        }

        /// <summary>Tells the container the kind of change the applied data set brings.</summary>
        protected virtual bool OnAfterApplyActionRequest()
        {
            kernel.ServicesManager.NotifyEvent("TypeOfDatasetChange", GetTypeOfDatasetChange().ToString());
            return true;
        }

        /// <summary>Each modification made through this service gets its former value back; none stays modified.</summary>
        protected virtual bool OnCancelActionRequest()
        {
            foreach (IAttribute attribute in GetListOfModifiedParameters())
            {
                object before;
                if (valuesBeforeModification.TryGetValue(attribute, out before))
                {
                    attribute.ChangeFrom(this, before, true);
                }
                attribute.ApplyChanges();
            }
            valuesBeforeModification.Clear();
            pendingEditValues.Clear();
            blockedBy.Clear();
            return true;
        }

        /// <summary>A change of values brings numbers; none when nothing is modified.</summary>
        protected virtual TypeOfDatasetChange GetTypeOfDatasetChange()
        {
            return GetListOfModifiedParameters().Count > 0 ? TypeOfDatasetChange.Numeric : TypeOfDatasetChange.None;
        }

        /// <summary>The modified attributes of the parameters of the owner's sub-devices.</summary>
        protected List<IAttribute> GetListOfModifiedParameters()
        {
            return Parameters().SelectMany(p => p.GetAttributes()).Where(a => a.Modified).ToList();
        }

        /// <summary>The custom parameters (parameter templates) that have a modified attribute.</summary>
        protected List<ICustomParameter> GetListOfModifiedCustomParameters()
        {
            return Parameters().OfType<ICustomParameter>().Where(p => p.GetAttributes().Any(a => a.Modified)).ToList();
        }

        protected void RemoveAppliedParametersFromModifiedList(List<ICustomParameter> appliedParameters)
        {
            foreach (IAttribute attribute in appliedParameters.SelectMany(p => p.GetAttributes()))
            {
                attribute.ApplyChanges();
                valuesBeforeModification.Remove(attribute);
            }
        }

        protected void CancelCustomParametersModification(List<ICustomParameter> parameters)
        {
            foreach (IAttribute attribute in parameters.SelectMany(p => p.GetAttributes()).Where(a => a.Modified))
            {
                object before;
                if (valuesBeforeModification.TryGetValue(attribute, out before))
                {
                    attribute.ChangeFrom(this, before, true);
                    valuesBeforeModification.Remove(attribute);
                }
                attribute.ApplyChanges();
            }
        }

        private IEnumerable<IParameter> Parameters()
        {
            var devices = new List<IDeviceBrick>();
            var pending = new Stack<IDeviceBrick>(owner?.SubDevices.Values ?? Enumerable.Empty<IDeviceBrick>());
            while (pending.Count > 0)
            {
                IDeviceBrick device = pending.Pop();
                devices.Add(device);
                foreach (IDeviceBrick subDevice in device.SubDevices.Values) pending.Push(subDevice);
            }
            return devices.Where(d => d.ParametersManager != null).SelectMany(d => d.ParametersManager.GetModels())
                          .SelectMany(m => m.GetConfigurations()).SelectMany(AllParameters).Distinct().ToList();
        }

        private static IEnumerable<IParameter> AllParameters(IConfiguration configuration)
        {
            return configuration.GetParameters().Concat(configuration.GetSubConfigurations().SelectMany(AllParameters));
        }

        /// <summary>While a custom parameter has modified attributes, the editing stays blocked.</summary>
        protected void ManageBlockedMode(ICustomParameter customParameter, string attributeId, bool hasModifiedAttributes)
        {
            if (hasModifiedAttributes) blockedBy.Add(customParameter);
            else blockedBy.Remove(customParameter);
        }

        /// <summary>While an attribute is modified, the editing stays blocked.</summary>
        protected void ManageBlockedMode(IAttribute relatedAttribute)
        {
            if (relatedAttribute.Modified) blockedBy.Add(relatedAttribute);
            else blockedBy.Remove(relatedAttribute);
        }

        /// <summary>Starts or ends a delay of the notifications; at its end a change made meanwhile is told once.</summary>
        private void DelayNotifications(bool delay)
        {
            DelayNotificationsToContainer = delay;
            if (!delay && valueChangedWhenNotificationDelayed)
            {
                valueChangedWhenNotificationDelayed = false;
                kernel.ServicesManager.NotifyEvent("OnParameterChanged", "<OnParameterChanged/>");
            }
        }

        protected virtual void OnAttributeValueChanged(ICustomParameter customParameter, string attributeId)
        {
        }

        protected virtual void OnAttributeValueChanged(object sender, IAttribute relatedAttribute, bool persistedValueChanged)
        {
        }

        protected virtual string GetDisplayModeValueOfAttribute(IAttribute relatedAttribute)
        {
            return relatedAttribute?.AsDisplayedValue();
        }

        protected virtual string GetEditModeValueOfAttribute(IAttribute relatedAttribute)
        {
            return relatedAttribute?.AsDisplayedValue();
        }

        /// <summary>The next number up; null at the top of the range or for a value that is not a number.</summary>
        protected virtual string GetEditModeIncrementedValue(IAttribute relatedAttribute, string oldEditModeValue)
        {
            return Step(relatedAttribute, oldEditModeValue, 1);
        }

        protected virtual string GetEditModeDecrementedValue(IAttribute relatedAttribute, string oldEditModeValue)
        {
            return Step(relatedAttribute, oldEditModeValue, -1);
        }

        private string Step(IAttribute relatedAttribute, string value, int step)
        {
            long number;
            if (!long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number)) return null;
            string next = (number + step).ToString(CultureInfo.InvariantCulture);
            return IsValueInRangeOfAttribute(relatedAttribute, next) ? next : null;
        }

        /// <summary>A code of the attribute's range, or a number inside it (any value when the attribute has no range).</summary>
        protected virtual bool IsValueInRangeOfAttribute(IAttribute relatedAttribute, string editModeValueToCheck)
        {
            if (relatedAttribute?.Range == null) return relatedAttribute != null;
            double number;
            object value = double.TryParse(editModeValueToCheck, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? (object)number : editModeValueToCheck;
            return relatedAttribute.Range.Accepts(value, editModeValueToCheck, true);
        }

        /// <summary>Writes an edited text (a label or a raw value); the former value is kept for a cancel.</summary>
        protected virtual bool WriteEditModeValueToAttribute(object sender, IAttribute relatedAttribute, string newEditModeValue)
        {
            if (relatedAttribute == null) return false;
            object before = relatedAttribute.AsObject();
            string code = (relatedAttribute as IEnumerableAttribute)?.GetCodeValueFromDisplayedValue(newEditModeValue);
            bool written = relatedAttribute.ChangeFromString(sender, code ?? newEditModeValue, true);
            if (written && relatedAttribute.Modified && !valuesBeforeModification.ContainsKey(relatedAttribute))
            {
                valuesBeforeModification[relatedAttribute] = before;
            }
            if (written)
            {
                if (relatedAttribute.Parent is ICustomParameter customParameter) OnAttributeValueChanged(customParameter, relatedAttribute.Id);
                else OnAttributeValueChanged(sender, relatedAttribute, false);
            }
            return written;
        }

        /// <summary>The text a raw value shows as: the attribute's label for it, or the value itself.</summary>
        protected virtual string GetDisplayModeValueFromRawValue(IAttribute relatedAttribute, string rawValue)
        {
            Attribute copy = (relatedAttribute as Attribute)?.CloneAs(relatedAttribute.Id);
            return copy != null && copy.ChangeFrom(this, rawValue, false) ? copy.AsDisplayedValue() : rawValue;
        }

        protected virtual string GetEditModeValueFromRawValue(IAttribute relatedAttribute, string rawValue)
        {
            return GetDisplayModeValueFromRawValue(relatedAttribute, rawValue);
        }

        /// <summary>The raw value an edited text stands for: the code of a label, or the text itself.</summary>
        protected virtual string GetRawValueFromEditModeValue(IAttribute relatedAttribute, string editModeValue)
        {
            return (relatedAttribute as IEnumerableAttribute)?.GetCodeValueFromDisplayedValue(editModeValue) ?? editModeValue;
        }

        protected abstract string GetRawValueOfAttribute(ICustomParameter deviceParameter, string attributeId);

        protected abstract string GetDisplayModeValueOfAttribute(ICustomParameter deviceParameter, string attributeId);

        protected abstract string GetEditModeValueOfAttribute(ICustomParameter deviceParameter, string attributeId);

        protected abstract string GetRawValueFromDisplayModeValue(IAttribute relatedAttribute, string displayModeValue);

        protected abstract string GetRawValueFromDisplayModeValue(ICustomParameter customParameter, string attributeId, string displayModeValue);

        protected abstract string GetRawValueFromEditModeValue(ICustomParameter deviceParameter, string attributeId, string editModeValue);

        protected abstract string GetPercentageModeValueOfAttribute(IAttribute relatedAttribute);

        protected abstract string GetPercentageModeValueOfAttribute(ICustomParameter parameter, string attributeId);

        protected abstract void ShowErrorMessageWhenParametersWritingToTheDeviceFailed(List<IAttribute> failedAttributes);

        /// <summary>[true when the list was made, the modified parameters' ModifiedParametersInfo].</summary>
        public abstract object[] GetListOfModifiedParametersInfo();
    }
}
