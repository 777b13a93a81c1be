/*
 * Builds the list of relay and digital output names offered for multi-configuration settings,
 * using the drive identification in the Topology model. The Drive_Family attribute picks a base
 * set of names. Each of the attributes Drive_O1CT, Drive_O2CT and Drive_O3CT may then append
 * another set, depending on its value. If the model, the configuration, the identification
 * parameter or the family attribute is missing, the method returns an empty list.
 */
using CommonDtmPresenter.MultiConfiguration;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using System;
using System.Collections.Generic;


namespace OpalDriveFunctionServices.src.MultiConfiguration
{
    public class OpalMultiConfigurationSettingPresenter : MultiConfigurationSettingPresenter
    {
        #region Public Methods
        /// <summary>
        /// Names are appended in a fixed order: first the family set, then one set for each
        /// matching attribute in O1CT, O2CT, O3CT order. Example: family "Standard" with Drive_O1CT
        /// "134" and Drive_O3CT "133" gives R1, R2, DO1, DO2, R4, R5, R6, DO11, DO12. Duplicates
        /// are kept, so if two attributes both hold "134", R4 to R6 appear twice.
        /// </summary>
        public override List<string> GetRelayList()
        {
            const string Standard = "Standard";
            const string Size6_8 = "Size6-8";
            const string Dio133 = "133";
            const string Dio134 = "134";
            const string r1 = "R1";
            const string r2 = "R2";
            const string r3 = "R3";
            const string r4 = "R4";
            const string r5 = "R5";
            const string r6 = "R6";
            const string do1 = "DO1";
            const string do2 = "DO2";
            const string do11 = "DO11";
            const string do12 = "DO12";                   
            List<string> relaylist = new List<string>();
            IModel topologyModel = _systemDevice.ParametersManager.GetModel("Topology");

            if (topologyModel != null)
            {
                // The identification parameter sits under System_Current and then Drive_Current;
                // only the combined lookup result is tested below.
                IConfiguration platFormConfig = topologyModel.GetConfiguration("System_Current").GetSubConfiguration("Drive_Current");

                if ((platFormConfig != null))
                {
                    IParameter relayValue = platFormConfig.GetParameter("Drive_Identification");
                    if (relayValue != null)
                    {
                        var driveFamily = relayValue.GetAttribute("Drive_Family");

                        if (driveFamily != null)
                        {
                            string driveTypeValue = driveFamily.AsString();
                            // string.Equals here is ordinal and case-sensitive, so a family value
                            // that differs only in case matches neither branch and adds no base
                            // names.
                            if (driveTypeValue.Equals(Standard))
                            {
                                relaylist.AddRange(new List<string>() { r1, r2, do1, do2 });
                            }
                            else if (driveTypeValue.Equals(Size6_8))
                            {
                                relaylist.AddRange(new List<string>() { r1, r2, r3 });
                            }


                            // The three attribute checks run one after another, whichever family
                            // branch was taken, as long as the family attribute exists. An unknown
                            // family therefore still gets the extra names.
                            var o1ct = relayValue.GetAttribute("Drive_O1CT");
                            if (o1ct != null)
                            {
                                string dioValue = o1ct.AsString();
                                if (dioValue.Equals(Dio134))
                                {
                                    relaylist.AddRange(new List<string>() { r4, r5, r6 });
                                }
                                else if (dioValue.Equals(Dio133))
                                {
                                    relaylist.AddRange(new List<string>() { do11, do12 });                                    
                                }
                            }

                            var o2ct = relayValue.GetAttribute("Drive_O2CT");
                            if (o2ct != null)
                            {
                                string dioValue = o2ct.AsString();
                                if (dioValue.Equals(Dio134))
                                {
                                    relaylist.AddRange(new List<string>() { r4, r5, r6 });
                                }
                                else if (dioValue.Equals(Dio133))
                                {
                                    relaylist.AddRange(new List<string>() { do11, do12 });
                                }
                            }

                            var o3ct = relayValue.GetAttribute("Drive_O3CT");
                            if (o3ct != null)
                            {
                                string dioValue = o3ct.AsString();
                                if (dioValue.Equals(Dio134))
                                {
                                    relaylist.AddRange(new List<string>() { r4, r5, r6 });
                                }
                                else if (dioValue.Equals(Dio133))
                                {
                                    relaylist.AddRange(new List<string>() { do11, do12 });
                                }
                            }

                        }

                    }
                }
            }          
            // A new list is built on each call. It is empty when any lookup along the path returns
            // null.
            return relaylist;
        }
        #endregion
    }
}
