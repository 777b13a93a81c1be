using System;
using CommonDtmInterfaces;
using CommonDtmInterfaces.CommonInterfaces;
using CommonDtmComponent.DtmOperations;

namespace OpalParametersManager
{
    /// <summary>
    /// Class to manage the security of parameters
    /// </summary>
    public class OpalSecurityParameterHandler : DtmSecurityParameterHandler
    {
        /// <summary>
        /// The field holds the manager passed in; this class adds no behavior to the base handler.
        /// </summary>
        private IBaseHandlerManager _baseHandlerManager;

        /// <summary>
        /// Explicit Constructor
        /// </summary>
        /// <param name="baseHandlerManager">Object of IBaseHandlerManager interface</param>
        public OpalSecurityParameterHandler( IBaseHandlerManager baseHandlerManager )
            : base( baseHandlerManager )
        {
            _baseHandlerManager = baseHandlerManager;
        }
    }
}
