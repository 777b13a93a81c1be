using System;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace OpalCommandServices.Commands
{
    /// <summary>
    /// Base service.
    /// </summary>
    public abstract class OpalCommandBaseService : SynchronousService
    {
        /// <summary>
        /// Stays null when the owner is not a DeviceBrick, and every member below then sees a null
        /// device.
        /// </summary>
        private readonly DeviceBrick _device;
        
        protected SystemDeviceBrick systemDevice;
        
        /// <summary>
        /// <para>This port is linked to the Command parameters manager in the Opal command architecture.</para>
        /// </summary>
        private IParametersManagerPort port;
        
        protected OpalCommandServiceTool serviceTool;
        
        protected bool isCommandActive;
        
        /// <summary>
        /// <para>Name of the function use in service error.</para>
        /// </summary>
        protected const string _FunctionNameDoExecute = "DoExecute";
        
        /// <summary>
        /// <para>Error message used in service error.</para>
        /// </summary>
        protected const string _ErrorMsgCommunicationServiceReturnBadLength = "{0}-{1} : the communication service has returned an unexpected count of data.";
        
        /// <summary>
        /// <para>Error message used in service error.</para>
        /// </summary>
        protected const string _ErrorMsgCanNotGetCommunicationResultData = "{0}-{1} : can not get the communication result data.";
        
        /// <summary>
        /// <para>Error message used in service error.</para>
        /// </summary>
        protected const string _ErrorMsgCanNotGetProtocolManager = "{0}-{1} : Connection Lost Occuared. Protocol manager in Timout !!!";

        private const string SYNCHRONIZED_VALUE = "YES";

        /// <summary>
        /// Service constructor.
        /// </summary>
        /// <param name="serviceId">This service unique id on the architecture.</param>
        /// <param name="serviceOwner">This service from which device brick.</param>
        protected OpalCommandBaseService(string serviceId, IArchitectureElement serviceOwner)
            : base(serviceId, (IServiceOwner)serviceOwner)
        {
            _device = null;
            DeviceBrick dev = serviceOwner as DeviceBrick;
            if (dev != null)
            {
                _device = dev; 
            }

            // Null when there is no device or its parent is not a SystemDeviceBrick; IsOnline then
            // returns false.
            systemDevice = _device?.ParentDevice as SystemDeviceBrick;
            port = systemDevice?.ExtraDataParametersManager;
        }

        /// <summary>
        /// <para>The device brick owner.</para>
        /// </summary>
        protected DeviceBrick DeviceBrick
        {
            get { return _device; }
        }

        /// <summary>
        /// <para>Check if the sAVE3 device is online.</para>
        /// </summary>
        protected bool IsOnline()
        {
            bool result = false;
            if (port != null)
            {
                // The drive counts as online only when this attribute reads exactly "YES"; a
                // missing port or attribute means offline.
                IAttribute synchroAttribute = port.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value");
                if(synchroAttribute != null)
                {
                    result = synchroAttribute.AsString() == SYNCHRONIZED_VALUE;
                }
            }
            return result;
        }

        /// <summary>
        /// <para>The system device brick owner.</para>
        /// </summary>
        protected SystemDeviceBrick SystemDevice
        {
            get { return systemDevice; }
        }

        protected OpalCommandServiceTool ServiceTool
        {
            get
            {
                // One OpalCommandServiceTool per kernel is created on first access and shared by
                // every service through the elements provider, so the orders set by one service
                // are seen by the background poll.
                if (kernel != null && !kernel.ElementsProvider.ContainsElement("ServiceTool"))
                {
                    var serviceOwner = new OpalCommandServiceTool();
                    kernel.ElementsProvider.RegisterElement("ServiceTool", serviceOwner);
                    System.Diagnostics.Debug.WriteLine("register OpalCommandServiceTool ");
                }
                else
                    System.Diagnostics.Debug.WriteLine("OpalCommandServiceTool Register Exist");
                if (kernel != null && kernel.ElementsProvider.ContainsElement("ServiceTool"))
                {
                    serviceTool = kernel.ElementsProvider.GetElement("ServiceTool") as OpalCommandServiceTool;
                }
                // Returns null when there is no kernel, or the last value cached in this instance.
                return serviceTool;
            }
        }

    }
}
