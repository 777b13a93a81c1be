using System;
using ArchitectureLayer.Services;


namespace EvbeTor.OB.SafetyV2Services.Services
{
    ///<summary>
    ///<para>SafetyFilesService.</para>
    ///<para>This module contains functions definitions based on `Synchronous Service` according Plugin Architecture definitions.</para>
    ///</summary>
    public class SafetyFilesService : SynchronousService
    {
        private const string ServiceId = "SafetyFilesService";

        private const int CfgSafetyCustomVar = 46 ;

        /// <summary>
        /// <para>Class constructor</para>
        /// </summary>
        /// <param name="serviceOwner"></param>
        public SafetyFilesService(IServiceOwner serviceOwner) : base(ServiceId, serviceOwner)
        {
			
        }

        /// <summary>
        /// <para>
        /// Function: DoExecute
        /// </para>
        /// <para>
        /// Description: Called when the service must do something.
        /// </para>
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        protected override object[] DoExecute(params object[] arguments)
        {
			// Stays null unless the request matches, so callers get null for empty, unknown or
			// failed requests.
			object[] returnValue1 = null ;
			
			// Any exception is discarded, turning failures into a null result.
			try
			{
				if ((arguments != null) && (arguments.Length > 0))
				{
					// Only an exact, case-sensitive match on the first argument's string form is
					// answered; extra arguments are ignored. A null first element throws here and
					// is swallowed below.
					if (arguments[0].ToString() == "CfgSafetyCustomVar")
					{
						returnValue1 = new object[] {CfgSafetyCustomVar};
					}
				}
			}
			catch (Exception)
			{
			}

            return returnValue1 ;
        }
    }
}
