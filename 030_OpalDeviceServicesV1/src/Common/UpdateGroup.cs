using System.Collections.Generic;
using DriveTransportServices.DriveTransportTypes;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace OpalDeviceServicesV1.Common
{
    /// <summary>
    /// this class represent a group of parameters to be updated.
    /// </summary>
    public abstract class UpdateGroup
    {
        /// <summary>
        /// The addresses of the parameters of the group.
        /// </summary>
        protected short[] addresses;

        /// <summary>
        /// The parameters of the group.
        /// </summary>
        protected IParameter[] parameters;

        /// <summary>
        /// The address of each parameter of the group.
        /// </summary>
        protected Dictionary<IParameter, short> dicoAddresses;

        /// <summary>
        /// The owner used when changing parameter values.
        /// </summary>
        private IDeviceBrick changeOwner;

        /// <summary>
        /// The protocols manager.
        /// </summary>
        protected IProtocolsManagerPort protocolsManager;

        /// <summary>
        /// The maximum size of the group.
        /// </summary>
        private readonly int maxSize;

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>The count.</value>
        public int Count
        {
            get
            {
                lock (this)
                {
                    return dicoAddresses.Count;
                }
            }
        }

        /// <summary>
        /// Gets the parameters.
        /// </summary>
        /// <value>The parameters.</value>
        public IParameter[] Parameters
        {
            get
            {
                return parameters;
            }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateGroup"/> class.
        /// </summary>
        /// <param name="maxSize">Size.</param>
        /// <param name="protocolsManager">Protocols manager.</param>
        /// <param name="owner">Owner.</param>
        public UpdateGroup(int maxSize, IProtocolsManagerPort protocolsManager,IDeviceBrick owner)
        {
            // The arrays start at full capacity, but the first add or removal rebuilds them to
            // exactly the number of entries held in the dictionary.
            addresses = new short[maxSize];
            parameters = new IParameter[maxSize];
            // The dictionary is the record of membership. Both arrays are rebuilt from it, so it
            // must always be updated before RebuildArrays runs.
            dicoAddresses = new Dictionary<IParameter, short>(maxSize);
            this.maxSize = maxSize;
            this.protocolsManager = protocolsManager;
            changeOwner = owner;
        }

        /// <summary>
        /// Adds the one param.
        /// </summary>
        /// <returns><c>true</c>, if one param was added, <c>false</c> otherwise.</returns>
        /// <param name="paramToAdd">Param to add.</param>
        /// <param name="address">Address.</param>
        public abstract bool AddOneParam(IParameter paramToAdd,short address);

        /// <summary>
        /// Clears all param.
        /// </summary>
        public abstract void ClearAllParams();

        /// <summary>
        /// Removes the one param.
        /// </summary>
        /// <returns><c>true</c>, if one param was removed, <c>false</c> otherwise.</returns>
        /// <param name="paramToRemove">Parameter to remove.</param>
        public abstract bool RemoveOneParam(IParameter paramToRemove);

        /// <summary>
        /// Performs the on update step.
        /// </summary>
        /// <returns>The on update step.</returns>
        public abstract RefreshResult PerformOnUpdateStep();
        /// <summary>
        /// Connect this instance.
        /// </summary>
        public abstract bool Connect();
        /// <summary>
        /// Disconnect this instance.
        /// </summary>
        public abstract bool Disconnect();

        /// <summary>
        /// Clear this instance.
        /// </summary>
        protected void Clear()
        {
            // After this runs, the dictionary is empty but kept, while both arrays are dropped.
            // Callers must add or fill again before anything reads the arrays.
            if (dicoAddresses != null)
                dicoAddresses.Clear();
            if (parameters != null)
                parameters = null;
            if (addresses != null)
                addresses = null;
        }
        
        /// <summary>
        /// Rebuilds the arrays.
        /// </summary>
        private void RebuildArrays()
        {
            // The arrays are sized to the current entry count. For example, with three entries,
            // both arrays get length 3 and the request sends three addresses.
            if (dicoAddresses != null)
            {
                var countValues = dicoAddresses.Count;

                parameters = new IParameter[countValues];
                addresses = new short[countValues];
            }

            var index = 0;

            // One pass fills both arrays, so parameters[i] and addresses[i] always refer to the
            // same entry. Reads later match answers to parameters by this index.
            if (dicoAddresses != null)
                foreach (var pair in dicoAddresses)
                {
                    parameters[index] = pair.Key;
                    addresses[index] = pair.Value;
                    index++;
                }
        }
        /// <summary>
        /// Removes the one one param if possible.
        /// </summary>
        /// <returns><c>true</c>, if one param was removed, <c>false</c> otherwise.</returns>
        /// <param name="paramToRemove">Parameter to remove.</param>
        protected bool RemoveOneParamIfPossible(IParameter paramToRemove)
        {
            // The arrays are rebuilt only when an entry was actually removed. Removing an unknown
            // parameter leaves everything unchanged and returns false.
            bool retVal = dicoAddresses.Remove(paramToRemove);
            if(retVal)
            {
            //Arrays Should be restored.
                RebuildArrays ();
            }
            return retVal;
        }
        /// <summary>
        /// Adds the one parameter if possible.
        /// </summary>
        /// <returns>The one parameter if possible.</returns>
        /// <param name="paramToAdd">Parameter to add.</param>
        /// <param name="address">Address.</param>
        protected bool AddOneParameterIfPossible(IParameter paramToAdd, short address)
        {
            var retVal = false;
            // The group is full once it holds maxSize entries. At that point nothing is added and
            // false is returned.
            if (Count != maxSize)
            {
                retVal = true ;
                // Dictionary.Add throws if the parameter is already present, so a duplicate never
                // reaches RebuildArrays.
                dicoAddresses.Add (paramToAdd,address);
                RebuildArrays ();
            }
            return retVal;
        }
    

        /// <summary>
        /// Changes the param value.
        /// </summary>
        /// <param name="paramToChange">Parameter to change.</param>
        /// <param name="newValue">New value.</param>
        protected void ChangeParamValue(IParameter paramToChange, long newValue)
        {
            // The "Value" attribute is changed with changeOwner as the source of the change. This
            // overload takes the wide value produced by a read.
            var value = paramToChange.GetAttribute("Value") as IAttribute;
            value.ChangeFrom(changeOwner, newValue, true) ;
        }

        /// <summary>
        /// Changes the param value.
        /// </summary>
        /// <param name="paramToChange">Parameter to change.</param>
        /// <param name="newValue">New value.</param>
        protected void ChangeParamValue(IParameter paramToChange, int newValue)
        {
            var value = paramToChange.GetAttribute("Value") as IAttribute;
            value.ChangeFrom(changeOwner, newValue, true) ;
        }

        /// <summary>
        /// Changes the param value.
        /// </summary>
        /// <param name="paramToChange">Parameter to change.</param>
        /// <param name="newValue">New value.</param>
        protected void ChangeParamValue(IParameter paramToChange, uint newValue)
        {
            var value = paramToChange.GetAttribute("Value") as IAttribute;
            value.ChangeFrom(changeOwner, newValue, true) ;
        }
        /// <summary>
        /// Gets the size.
        /// </summary>
        /// <returns>The size.</returns>
        /// <param name="dataType">Data type.</param>
        private uint GetSize(IDataType dataType)
        {
            // The size defaults to 2 when the data type matches neither list below.
            uint retVal = 2;
            // 32-bit types, whether plain, enum, mixed or register based, count as 4.
            if (dataType is UInt32Type
                || dataType is Int32Type
                || dataType is ParametersManager.Descriptors.DataTypes.Enums.EnumType<uint>
                || dataType is ParametersManager.Descriptors.DataTypes.Enums.EnumType<int>
                || dataType is ParametersManager.Descriptors.DataTypes.Mixed.MixedType<uint>
                || dataType is ParametersManager.Descriptors.DataTypes.Mixed.MixedType<int>
                || dataType is RegisterDataTypeTemplate<uint>
                || dataType is RegisterDataTypeTemplate<int>)
            {
                retVal = 4;    
            }
            else if (dataType is UInt16Type
                    || dataType is Int16Type
                    || dataType is ParametersManager.Descriptors.DataTypes.Enums.EnumType<ushort>
                    || dataType is ParametersManager.Descriptors.DataTypes.Enums.EnumType<short>
                    || dataType is ParametersManager.Descriptors.DataTypes.Mixed.MixedType<ushort>
                    || dataType is ParametersManager.Descriptors.DataTypes.Mixed.MixedType<short>
                    || dataType is RegisterDataTypeTemplate<ushort>
                    || dataType is RegisterDataTypeTemplate<short>)
            {
                retVal = 2;
            }
                return retVal; 
        }
        /// <summary>
        /// Fill the specified paramsToAdd.
        /// </summary>
        /// <returns>The fill.</returns>
        /// <param name="paramsToAdd">Parameters to add.</param>
        public int Fill(IEnumerator<IParameter> paramsToAdd)
        {
            UInt16Attribute address = null;
            IParameter param = null;
            var processedCount = 0;
            uint totalSize = 0;

            // Locking on this instance matches the Count getter, so Count never sees a dictionary
            // that is halfway filled.
            lock (this)
            {
                // The first pass reads Current without calling MoveNext first. The caller must
                // already have positioned the enumerator on an element.
                do
                {
                    if (paramsToAdd != null)
                        param = paramsToAdd.Current;

                    if (param != null)
                    {
                        var attribute = param.GetAttribute("mbAddress") as UInt16Attribute;

                        // A parameter with no "mbAddress" attribute has no address and is not
                        // added.
                        address = attribute;

                        if (address != null)
                        {
                            // The unsigned 16-bit bus address is cast to short. Addresses above
                            // 32767 therefore become negative values in the request.
                            var addValue = (short)address.Value;
                            var valueParam = param.GetAttribute("Value");

                            if (valueParam != null)
                            {
                                // totalSize adds up each entry's size in bytes. For example, two
                                // 32-bit parameters and one 16-bit parameter give 4 + 4 + 2 = 10.
                                var sizeToAdd = GetSize(valueParam.DataType);
                                totalSize = totalSize + sizeToAdd;
                            }
                            else
                            {
                                // A parameter with no "Value" attribute counts as 2.
                                totalSize = totalSize + 2;
                            }

                            // A parameter that is already present makes Add throw. This leaves the
                            // lock early and skips RebuildArrays.
                            dicoAddresses.Add(param, addValue);
                        }
                    }
                    // The count includes skipped null parameters and parameters with no address,
                    // so it reports how many enumerator positions were consumed.
                    processedCount++;
                } while (paramsToAdd != null && (totalSize < maxSize && paramsToAdd.MoveNext()));

                // The arrays are rebuilt once, after the whole batch has been added.
                RebuildArrays();
            }

            // The count of positions consumed can differ from the number of entries actually
            // added.
            return processedCount;
        }
    }
}
