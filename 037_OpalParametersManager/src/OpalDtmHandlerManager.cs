/*
 * Extends the base handler manager by overriding its handler properties so that each returns a
 * handler class from this module. Each handler is built on first read, cached in a private field
 * and returned unchanged on later reads. Every handler except the interpreter is given this
 * manager, so it can reach the parameters brick, the current configuration and sibling handlers
 * back through it. The interpreter is built from KernelInstance instead. The V1 and V2 monitoring
 * properties each build their own instance of the same handler class, so the two do not share
 * state.
 */
using CommonDtmComponent;
using CommonDtmInterfaces;
using OpalInterpreter;

namespace OpalParametersManager
{
    public class OpalDtmHandlerManager : BaseHandlerManagerV2
    {
        /// <summary>
        /// These fields back the lazily built handlers. A null value means the getter has not run
        /// yet, and each getter fills its field at most once.
        /// </summary>
        private IDtmTopologyHandler _opalTopologyHandler = null;
        private IDtmIdentificationParameterHandler _opalIdentificationParameterHandler = null;
        private IDtmInterpreter _dtmInterpreter = null;
        private IDtmParameterHandler _opalParameterHandler = null;
        private IDtmParameterVisibilityHandler _opalParameterVisibilityHandler = null;
        private IDtmParameterDisplayValueHandler _opalParameterDisplayValueHandler = null;
        private IDtmFactorySettingHandler _dtmFactorySettingHandler = null;
        private IDtmMonitoringParameterHandler _dtmMonitoringParameterHandler = null;
        private IDtmMonitoringParameterHandlerV2 _dtmMonitoringParameterHandlerV2 = null;
        private IDtmSecurityParameterHandler _dtmSecurityParameterHandler = null;
        private IHandler _dtmSelectedNodeNotificationHandler = null;
        private IDtmGatingOffStatusHandler _dtmGatingOffStatusHandler = null;

        /// <summary>
        /// Handler creation is left to the property getters. Handlers such as the factory-setting
        /// handler read the brick, configuration and ports from this manager in their own
        /// constructors, so building them on demand lets the base setup finish first.
        /// </summary>
        public OpalDtmHandlerManager(IDtmParameterManagerBrick pmBrick)
            : base(pmBrick)
        {
            
        }

        public override IDtmTopologyHandler DtmTopologyHandler
        {
            get
            {
                if (_opalTopologyHandler == null)
                {
                    // The pattern here repeats in each getter: test for null, build the handler
                    // with this manager, store it, and return the cached instance from then on.
                    _opalTopologyHandler = new OpalTopologyHandler(this);
                }
                return _opalTopologyHandler;
            }
        }

        public override IDtmIdentificationParameterHandler DtmIdentificationParameterHandler
        {
            get
            {
                if (_opalIdentificationParameterHandler == null)
                {
                    _opalIdentificationParameterHandler = new OpalIdentificationParametersHandler(this);
                }
                return _opalIdentificationParameterHandler;
            }
        }

        public override IDtmInterpreter DtmInterpreter
        {
            get
            {
                if (_dtmInterpreter == null)
                {
                    // This is the only handler built from KernelInstance rather than from this
                    // manager.
                    _dtmInterpreter = new OpalInterpreter.OpalInterpreter(KernelInstance);
                }
                return _dtmInterpreter;
            }
        }

        public override IDtmParameterHandler DtmParameterHandler
        {
            get
            {
                if (_opalParameterHandler == null)
                {
                    _opalParameterHandler = new OpalParameterHandler(this);
                }
                return _opalParameterHandler;
            }
        }

        public override IDtmParameterVisibilityHandler DtmParameterVisibilityHandler
        {
            get
            {
                if (_opalParameterVisibilityHandler == null)
                {
                    _opalParameterVisibilityHandler = new OpalParameterVisibilityHandler(this);
                }
                return _opalParameterVisibilityHandler;
            }
        }

        public override IDtmParameterDisplayValueHandler DtmParameterDisplayValueHandler
        {
            get
            {
                if (_opalParameterDisplayValueHandler == null)
                {
                    _opalParameterDisplayValueHandler = new OpalParameterDisplayValueHandler(this);
                }
                return _opalParameterDisplayValueHandler;
            }
        }

        public override IDtmFactorySettingHandler DtmFactorySettingHandler
        {
            get
            {
                if (_dtmFactorySettingHandler == null)
                {
                    _dtmFactorySettingHandler = new OpalFactorySettingHandler(this);
                }
                return _dtmFactorySettingHandler;
            }
        }

        public override IDtmMonitoringParameterHandler DtmMonitoringParameterHandler
        {
            get
            {
                if (_dtmMonitoringParameterHandler == null)
                {
                    _dtmMonitoringParameterHandler = new OpalMonitoringParameterHandler(this);
                }
                return _dtmMonitoringParameterHandler;
            }
        }

        public override IDtmMonitoringParameterHandlerV2 DtmMonitoringParameterHandlerV2
        {
            get
            {
                if (_dtmMonitoringParameterHandlerV2 == null)
                {
                    // This builds a second OpalMonitoringParameterHandler, separate from the one
                    // cached for the V1 property, so the two properties return different objects.
                    _dtmMonitoringParameterHandlerV2 = new OpalMonitoringParameterHandler(this);
                }
                return _dtmMonitoringParameterHandlerV2;
            }
        }

        public override IDtmSecurityParameterHandler DtmSecurityParameterHandler
        {
            get
            {
                if (_dtmSecurityParameterHandler == null)
                {
                    _dtmSecurityParameterHandler = new OpalSecurityParameterHandler(this);
                }
                return _dtmSecurityParameterHandler;
            }
        }

        public override IHandler DtmSelectedNodeNotificationHandler
        {
            get
            {
                if (_dtmSelectedNodeNotificationHandler == null)
                {
                    _dtmSelectedNodeNotificationHandler = new OpalParameterListNodeNotificationHandler(this);
                }
                return _dtmSelectedNodeNotificationHandler;
            }
        }

        public override IDtmGatingOffStatusHandler DtmGatingOffStatusHandler
        {
            get
            {
                if (_dtmGatingOffStatusHandler == null)
                {
                    // The gating-off handler adds nothing to the base one. It is created here only
                    // so that this manager returns its own cached instance.
                    _dtmGatingOffStatusHandler = new OpalDtmGatingOffStatusHandler(this);
                }
                return _dtmGatingOffStatusHandler;
            }
        }
    }
}
