using System;
using System.Collections.Generic;
using DriveTransportServices.DriveTransportTypes;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Parameters;

namespace OpalDeviceServicesV1.Common
{         
    /// <summary>
    /// Class to manage reading a group in the raw format on the drive (hardware format)
    /// </summary>
    internal class UpdateReadRawGroup : UpdateGroup
    {
        /// <summary>
        /// The system device address.
        /// </summary>
        private const byte SYSTEM_DEVICE_ADD = 0x01;
        /// <summary>
        /// The port id.
        /// </summary>
        private const byte PORT_ID = 0x00;
        /// <summary>
        /// The maximum number of parameters in the group.
        /// </summary>
        private const int MAX_PARAM_IN_GROUP = 24; 
        /// <summary>
        /// The action id.
        /// </summary>
        private const string ACTION_ID = "ParametersSynchro";

        /// <summary>
        /// A Dictionnary which will contain parameters associate for the raw state (see Dictionnary template parameters)
        /// </summary>
        /// <value>The raw parameters values dic.</value>
        public Dictionary<IParameter, ushort> RawParametersValuesDic
        {
            // This returns the live dictionary, not a copy. Reads update its entries while holding
            // lockObject.
            get { return rawParametersValuesDic; }
        }

        /// <summary>
        /// A Dictionnary which will contain parameters associate for the raw state 
        /// </summary>
        private readonly Dictionary<IParameter, ushort> rawParametersValuesDic = new Dictionary<IParameter, ushort>();

        /// <summary>
        /// This lock serializes reads within this group only. Add, remove and clear do not take it.
        /// </summary>
        protected object lockObject = new object();

        public UpdateReadRawGroup(IProtocolsManagerPort protocolsManager, IDeviceBrick changeOwner)
            :base(MAX_PARAM_IN_GROUP,protocolsManager,changeOwner)
        {
        }

        public override bool AddOneParam(IParameter paramToAdd, short address)
        {
            bool success = false;
            // Adding a parameter that is already present reports success without changing
            // anything, so the two dictionaries never disagree.
            if(!dicoAddresses.ContainsKey(paramToAdd))
            {
                success = AddOneParameterIfPossible(paramToAdd, address);
                if (success)
                {
                    // A new entry starts at 0 until the first successful read.
                    rawParametersValuesDic.Add(paramToAdd,0);
                }
            }
            else
            {
                success = true;
            }

            return success;
        }

        public override void ClearAllParams()
        {
            Clear();
            // Both dictionaries are emptied together, so none of the raw values outlive the
            // group's membership.
            rawParametersValuesDic.Clear();
        }

        public override bool RemoveOneParam(IParameter paramToRemove)
        {
            bool success = RemoveOneParamIfPossible(paramToRemove);
            // The raw value is dropped only when the parameter was actually part of the group.
            if (success == true)
                rawParametersValuesDic.Remove(paramToRemove);

            return success;
        }

        public override RefreshResult PerformOnUpdateStep()
        {
            RefreshResult retVal = RefreshResult.Success;
            if (addresses.Length != 0)
            {
                lock (lockObject)
                {
                    retVal = ReadParameters();
                }
            }

            return retVal;
        }

        public override bool Connect()
        {
            return true;
        }

        public override bool Disconnect()
        {
            return true;
        }
        /// <summary>
        /// Read the parameters contained in the update object group using the protocol manager.
        /// The values are UI raw.
        /// </summary>
        private RefreshResult ReadParameters()
        {            
            RefreshResult retVal = RefreshResult.Success;
            // Unlike the converted group, a timeout here returns immediately and no request is
            // sent.
            if(protocolsManager.IsInTimeout())
            {
                return RefreshResult.TimeOut;    
            }

            object[] addressesToSend = Array.ConvertAll(this.addresses, obj => (object)obj);  
            // Here the call is not guarded by try/catch, so any exception reaches the caller of
            // PerformOnUpdateStep.
            object[] paramsRead = protocolsManager.ExecuteCommunicationService("ReadParamsNonCons",addressesToSend);
            if (paramsRead != null)
            {
                if (paramsRead.Length == 2)
                {
                    if ((bool)paramsRead[0]==true)
                    {
                        var params2Read =(DriveTransportServices.DriveTransportTypes.ReadParamResult[])paramsRead[1];
                        if (params2Read != null)
                        {
                            for(int i = 0; i < params2Read.Length; i++)
                            {
                                // An answer whose length does not match the addresses sent is
                                // ignored completely. All stored raw values stay as they were.
                                if (params2Read.Length != addressesToSend.Length) break;
                                IParameter pp =this.parameters[i];
                                // A value is stored only for a zero result code and a parameter
                                // still held in the raw dictionary.
                                if ((params2Read[i].result ==(DriveTransportServices.DriveTransportTypes.eReadWriteParam)0)
                                    && rawParametersValuesDic.ContainsKey(pp))
                                {
                                    // The value is kept as the raw 16-bit value, and any higher
                                    // bits are dropped by the cast.
                                    rawParametersValuesDic[pp] = (ushort)params2Read[i].value;
                                } 
                            }
                        }

                    }
                    
                }

            }
            else
            {
                // As in the converted group, only a null answer counts as a timeout. Every other
                // malformed answer still returns Success.
                retVal = RefreshResult.TimeOut;
            }
          
            return retVal;
       }   
    }   
}
