/*
 * Links an LED status panel to the messaging layer. It reads single info values on request and
 * forwards incoming events to the panel. A change in the synchronize attribute goes to the panel
 * as a bool, and any other event value that is a Dictionary<uint, LED> replaces the panel's LEDs.
 * The base presenter handles each batch first.
 */
using HMIDeviceLibrary.SketchView;
using KernelInterfaces.Techno;
using CommonDtmShared.Services.LEDStatus;
using System.Collections.Generic;
using UIMessagesLibrary.UISpecificMessages;

namespace OpalSketchViewHMI.Services.AutotestControls
{
    public class LEDsStatusUCPresenter : SketchViewBasePresenter
    {
        private readonly LEDsUC _ledsUC;
        public LEDsStatusUCPresenter(string panelId, LEDsUC panelContainer) : base(panelId, panelContainer)
        {
            _ledsUC = panelContainer;
        }
        #region Business

        /// <summary>
        /// Gives null for a null or empty id, for an empty reply, or when the first response is not
        /// a GetInfoRsp.
        /// </summary>
        public virtual object SendGetInfoRequest(string infoId)
        {
            if (!string.IsNullOrEmpty(infoId))
            {
                var rqst = new GetInfoRqst(panelId) { InfoId = infoId };
                var rsps = SendRequestsSync(new UiRequestMessage[] { rqst });
                if (rsps != null && rsps.Length > 0)
                {
                    if (rsps[0] is GetInfoRsp rsp)
                    {
                        return rsp.Value;
                    }
                }
            }
            return null;
        }

        public override void SetMessagesFromExternal(UiEventMessage[] eventMessages)
        {
            if (eventMessages != null && eventMessages.Length > 0)
            {
                base.SetMessagesFromExternal(eventMessages);
                for (uint i = 0; i < eventMessages.Length; i++)
                {
                    if (eventMessages[i] is EventInfo eventInfo)
                    {
                        if (eventInfo.InfoId == "IsSynchronizeAttbChanged")
                        {
                            // Unboxing uses a direct cast, so a null or non-bool value here throws
                            // instead of being skipped.
                            var synchronize = (bool)eventInfo.Value;
                            _ledsUC.UpdateOnSynchronizeValueChange(synchronize);
                        }
                        else
                        {
                            // Any other InfoId is matched by value type only: a Dictionary<uint,
                            // LED> updates the LEDs, and null or other values are ignored.
                            var obj = eventInfo.Value;
                            if (obj != null)
                            {
                                if (obj is Dictionary<uint, LED> _leds)
                                {
                                    _ledsUC.UpdateLEDs(_leds);
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion Business
    }
    }
