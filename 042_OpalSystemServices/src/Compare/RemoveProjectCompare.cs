/*
 * A synchronous service that, when run, hides the "CompareValue" column in the device GUI and
 * clears the configuration compare status. It looks up the extra-data parameter model, and from it
 * the compare status attribute. It changes that attribute only when it currently reads true. The
 * constructor stores the owner as a system device brick, which DoExecute needs.
 */
using System;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Parameters;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager;


namespace OpalSystemServices.src.Compare
{
    /// <summary>
    /// RemoveProjectCompare service class implementation.
    /// </summary>
    public class RemoveProjectCompare : SynchronousService
    {
        #region Attributes declaration

        private readonly RENLAVO.SysDev.Architecture.SystemDeviceBrick systemDevice;

        private const String SERVICE_ID = "RemoveProjectCompare_DTM";
        private const String _HIDE_COLUMN = "HideColumn";
        private const String _COLUMN_NAME = "CompareValue";
        private const String EXTRADATAPM = "OPAL#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        private const String CompareStatus = "MDL#Environment|CFG#ConfigurationCompare|PRM#ConfigurationCompare|ATB#CompareStatus";

        #endregion

        #region Methods

        /// <summary>
        /// Custom constructor.
        /// </summary>
        public RemoveProjectCompare(IServiceOwner serviceOwner) : base(SERVICE_ID, serviceOwner)
        {
            // DoExecute dereferences this field, so the owner must be a SystemDeviceBrick; because
            // of the as cast, any other owner leaves it null.
            systemDevice = serviceOwner as SystemDeviceBrick;
        }

        /// <summary>
        /// Method DoExecute.
        /// </summary>
        /// <param name="arguments">Unused.</param>
        /// <returns> Return object</returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            // Nothing reassigns this, so the returned array holds true whether or not the status
            // was found or changed.
            bool result = true;

            // The column is hidden before the lookups, so it is hidden even when the parameter
            // model or attribute is missing.
            systemDevice.guiManager.SetFunctionalProperty(_HIDE_COLUMN, _COLUMN_NAME);

            ParametersManagerBrick extraData = systemDevice.Kernel.ElementsProvider.GetElement<ParametersManagerBrick>(EXTRADATAPM);
            if (extraData != null)
            {
                IAttribute compareAttribute = extraData.GetElement(CompareStatus) as IAttribute;
                if (compareAttribute != null)
                {
                    IAttribute stateAttribute = compareAttribute as IAttribute;
                    // A false status is left untouched, so running the service twice changes the
                    // attribute at most once.
                    if (stateAttribute != null && stateAttribute.AsBoolean())
                    {
                        stateAttribute.ChangeFrom(this, false, true);
                    }
                }
            }

            // Callers get a one-element array wrapping the boolean.
            return new object[] { result };
        }

        #endregion
    }
}
