using System;
using System.Diagnostics;
using DriveTransportServices.DriveTransportTypes;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Parameters;

namespace OpalDeviceServicesV1.Common
{
    /// <summary>
    /// Update read group.
    /// </summary>
    internal class UpdateReadGroup : UpdateGroup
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
        private const int MAX_PARAM_IN_GROUP = 48; 
        /// <summary>
        /// The action id.
        /// </summary>
        private const string ACTION_ID = "ParametersSynchro";

        /// <summary>
        /// Initializes a new instance of the OpalDeviceServicesV1.Common.UpdateReadGroup class.
        /// </summary>
        /// <param name="protocolsManager">Protocols manager.</param>
        /// <param name="changeOwner">Change owner.</param>
        public UpdateReadGroup(IProtocolsManagerPort protocolsManager,IDeviceBrick changeOwner)
            :base(MAX_PARAM_IN_GROUP,protocolsManager ,changeOwner)
        {
        }
        /// <summary>
        /// Adds the one param.
        /// </summary>
        /// <returns>true if param was added.</returns>
        /// <param name="paramToAdd">Parameter to add.</param>
        /// <param name="address">Address.</param>
        public override bool AddOneParam (IParameter paramToAdd, short address)
        {
            // Unlike the raw group, there is no duplicate check here, so adding a parameter that
            // is already present throws from Dictionary.Add.
            return AddOneParameterIfPossible(paramToAdd,address);
        }

        /// <summary>
        /// Removes the one param.
        /// </summary>
        /// <returns>The one param.</returns>
        /// <param name="paramToRemove">Parameter to remove.</param>
        public override bool RemoveOneParam (IParameter paramToRemove)
        {
            return RemoveOneParamIfPossible (paramToRemove);
        }

        /// <summary>
        /// Clears all param.
        /// </summary>
        public override void ClearAllParams ()
        {
            Clear ();
        }

        /// <summary>
        /// Performs the on update step.
        /// </summary>
        /// <returns>The on update step.</returns>
        public override RefreshResult PerformOnUpdateStep()
        {
            // An empty group counts as success, and no request is sent.
            var retVal = RefreshResult.Success;
            if (addresses.Length != 0)
            {
                retVal = ReadParameters();
            }
            return retVal;
        }

        /// <summary>
        /// Connect this instance.
        /// </summary>
        public override bool Connect ()
        {
            return true;
        }

        /// <summary>
        /// Disconnect this instance.
        /// </summary>
        public override bool Disconnect ()
        {
            return true;
        }
        /// <summary>
        /// Reads the parameters.
        /// </summary>
        /// <returns>The result of the refresh.</returns>
        private RefreshResult ReadParameters()
        {            
            var retVal = RefreshResult.Success;
            object[] paramsRead = null;
            try
            {   
                //sending short published fails with a classcast exception => need conversion in a new array.
                var addressesToSend = Array.ConvertAll(addresses, obj => (object)obj);   
                // No request is sent while the protocols manager reports a timeout. paramsRead
                // stays null, and the step is reported as TimeOut.
                if(protocolsManager != null && !protocolsManager.IsInTimeout())
                    paramsRead = protocolsManager.ExecuteCommunicationService("ReadParamsNonCons",addressesToSend);
                if (paramsRead != null)
                {
                    // A usable answer has exactly two items: a success flag, then the array of
                    // per-parameter results.
                    if (paramsRead.Length == 2)
                    {
                        if ((bool)paramsRead[0] == true)
                        {
                            var params2Read = (DriveTransportServices.DriveTransportTypes.ReadParamResult[])paramsRead[1];
                            if (params2Read != null)
                            {
                                for (int i = 0; i < params2Read.Length; i++)
                                {
                                    // The answer is used only when it has one result per address
                                    // sent. On a mismatch, no parameter is changed.
                                    if (params2Read.Length != addressesToSend.Length)
                                    {
                                        Trace.WriteLine("RNK::The length of the read parameter is not correct !!!");
                                        break;
                                    }
                                    // Results line up with addresses by index, and addresses[i]
                                    // belongs to parameters[i], so result i is applied to
                                    // parameters[i].
                                    var pp = parameters[i];
                                    // A result code of 0 is the only one that updates the
                                    // parameter. Any other code leaves it unchanged.
                                    if (params2Read[i].result ==(DriveTransportServices.DriveTransportTypes.eReadWriteParam)0)
                                    {
                                        Trace.WriteLine("RNK::Read Non-Cons Parameter Successful !!!");
                                        Trace.WriteLine("RNK::res:" + params2Read[i].value.ToString()+ "Param"+ pp.Id);
                                        // The value is widened to unsigned 64-bit and then to
                                        // long, so a 32-bit value keeps its unsigned magnitude,
                                        // such as 0x80000000 becoming 2147483648.
                                        var outValue = (long)Convert.ToUInt64(params2Read[i].value);
                                        // For SPD1, a read of 0x80000000 is stored as 0.
                                        if (pp.Id == "SPD1" && outValue == 0x80000000)
                                        {
                                            outValue = 0;
                                        }
                                        ChangeParamValue(pp, outValue);
                                        Trace.WriteLine("RNK::res:uint" + outValue.ToString());
                                    }
                                    else
                                    {
                                        Trace.WriteLine("RNK::Read Non-Cons Parameter is  Failed1 !!!");
                                    }
                                }
                            }
                            else
                            {
                                Trace.WriteLine("RNK::Read Non-Cons Parameter is  Failed2 !!!");
                            }
                        }
                        else
                        {
                            // A false success flag, a wrong item count or a null result array is
                            // only traced. The step still returns Success.
                            Trace.WriteLine("RNK::Read Non-Cons Parameter is  Failed3 !!!");
                        }
                    }
                    else
                    {
                        Trace.WriteLine("RNK::Read Non-Cons Parameter is  Failed4 !!!");
                    }            
                }
                else
                {
                    // A null answer is the only case reported as TimeOut.
                    retVal = RefreshResult.TimeOut;
                }
            }
            catch (Exception e)
            {            
                // An exception is traced and swallowed, so the step returns the result it had
                // reached, which is Success unless TimeOut was already set.
                Trace.WriteLine("RNK:: Exception Thrown====>" + e.Message);
            }
            return retVal;
         }
    }        
}
