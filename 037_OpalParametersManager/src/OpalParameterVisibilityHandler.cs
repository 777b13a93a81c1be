namespace OpalParametersManager
{
    using System;
    using System.Collections.Generic;
    using CommonDtmComponent.DtmOperations;
    using CommonDtmInterfaces;
    using CommonDtmInterfaces.CommonInterfaces;
    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Architecture;
    using ParametersManager.Valorizations;
    using ParametersManager.Valorizations.Parameters;
    using ParametersManager.Valorizations.Configurations;
    using Resources = OpalParametersManager.Properties.Resources;


    /// <summary>
    /// Manages the visibility of parameters based on the settings
    /// </summary>
    public class OpalParameterVisibilityHandler : DtmParameterVisibilityHandler
    {
        /// <summary>
        /// Explicit Constructor
        /// </summary>
        /// <param name="baseHandlerManager">Object of IBaseHandlerManager</param>
        public OpalParameterVisibilityHandler(IBaseHandlerManager baseHandlerManager)
            : base(baseHandlerManager)
        {
        }

        /// <summary>
        /// Returns the default parameter which has to be displayed
        /// </summary>
        public override List<String> MonitoringParametersGroups
        {
            // A new list is built on every get, so a caller that changes it does not affect later
            // results.
            get
            { return new List<String> { "Full" }; }
        }
    }
}
