/*
 * Shared vocabulary for SNTP settings: string constants that name each setting, a serializable
 * per-setting state object, and a static table that maps time zone index and name pairs to display
 * labels. The class keeps no instance state, so everything is reached through the type itself. The
 * table is a single static dictionary, and every caller sees and changes the same instance.
 */
namespace CommonDtmShared.Ethernet
{
    using System;
    using System.Collections.Generic;

    public class SntpInfo
    {
        /// <summary>
        /// Each constant is a plain text key. For PrimaryServer and SecondaryServer the text
        /// differs from the constant name, so code that matches on raw text must use
        /// "SntpPrimaryServer" and "SntpSecondaryServer".
        /// </summary>
        public const string GetSntpInfo = "GetSntpInfo";
        public const string EnableSNTP = "EnableSNTP";
        public const string PrimaryServer = "SntpPrimaryServer";
        public const string SecondaryServer = "SntpSecondaryServer";
        public const string PollingInterval = "PollingInterval";
        public const string SntpDateTime = "SntpDateTime";
        public const string EnableDayLightSaving = "EnableDayLightSaving";
        /// <summary>
        /// Daylight saving start and end are split into separate time and date keys, four keys in
        /// all.
        /// </summary>
        public const string DSTStartTime = "DSTStartTime";
        public const string DSTEndTime = "DSTEndTime";
        public const string DSTStartDate = "DSTStartDate";
        public const string DSTEndDate = "DSTEndDate";
        public const string TimezoneSelection = "TimezoneSelection";
        public const string ControlEnable = "ControlEnable";

        /// <summary>
        /// This type is serializable even though SntpInfo is not, because a nested type's
        /// serializability does not depend on its containing class.
        /// </summary>
        [Serializable]
        public class SntpInfoObject
        {
            /// <summary>
            /// currentValue is a string while uiValue is an untyped object, so code that reads
            /// uiValue has to cast it.
            /// </summary>
            public string currentValue { get; set; }

            public bool isDirectMode { get; set; }

            /// <summary>
            /// The counters are plain ints with no bounds kept here. modifiedCount and
            /// modifiedCountCv are separate, and nothing in this type keeps them in step with
            /// modifiedValue or modifiedValueCv.
            /// </summary>
            public int modifiedCount { get; set; }

            public int modifiedCountCv { get; set; }


            public bool modifiedValue { get; set; }

            public bool modifiedValueCv { get; set; }

            /// <summary>
            /// The control is named by a string rather than held as a reference to a control
            /// object.
            /// </summary>
            public string uiControl { get; set; }

            public object uiValue { get; set; }
        }

        /// <summary>
        /// The key is a pair of index text and time zone name, and KeyValuePair equality compares
        /// both parts case-sensitively. So ("4", "Pacific Standard Time") finds its label, but a
        /// different case or the name alone does not, and finding a label by index alone means
        /// scanning the keys. Indices run "0" to "64" as strings, so sorting them as text puts "10"
        /// before "2". Labels do not always repeat the name: ("1", "UTC-11") gives a Samoa Standard
        /// Time label. Labels read "(GMT±hh:mm) name[places]", except "(GMT)" for 22 and "(GMT0)"
        /// for 23.
        /// </summary>
        public static Dictionary<KeyValuePair<string, string>, string> dictTimeZone = new Dictionary<KeyValuePair<string, string>, string>()
        {
            {new KeyValuePair<string, string>("0", "Dateline Standard Time"), "(GMT-12:00) Dateline Standard Time[Eniwetok Kwajalein]"},
            {new KeyValuePair<string, string>("1", "UTC-11"), "(GMT-11:00) Samoa Standard Time[Midway Is Samoa]"},
            {new KeyValuePair<string, string>("2", "Hawaiian Standard Time"), "(GMT-10:00) Hawaiian Standard Time[Hawaii Honolulu]"},
            {new KeyValuePair<string, string>("3", "Alaskan Standard Time"), "(GMT-09:00) Alaskan Standard Time[Anchorage]"},
            {new KeyValuePair<string, string>("4", "Pacific Standard Time"), "(GMT-08:00) Pacific Standard Time[Los AngelesTijuana]"},
            {new KeyValuePair<string, string>("5", "Mountain Standard Time (Mexico)"), "(GMT-07:00) Mexican Standard Time[Chihuahua La Paz Mazatlan]"},
            {new KeyValuePair<string, string>("6", "US Mountain Standard Time"), "(GMT-07:00) Mountain Standard Time[Arizona Phoenix]"},
            {new KeyValuePair<string, string>("7", "Mountain Standard Time"), "(GMT-07:00) Mountain Standard Time [Denver]"},
            {new KeyValuePair<string, string>("8", "Central Standard Time"), "(GMT-06:00) Central Standard Time[Chicago]"},
            {new KeyValuePair<string, string>("9", "Central Standard Time (Mexico)"), "(GMT-06:00) Mexico Standard Time[Tegucigalpa]"},
            {new KeyValuePair<string, string>("10", "Canada Central Standard Time"), "(GMT-06:00) Canada Central Standard Time[Saskatchewan Regina]"},
            {new KeyValuePair<string, string>("11", "Central America Standard Time"), "(GMT-06:00) Central America Standard Time[Mexico_city]"},
            {new KeyValuePair<string, string>("12", "SA Pacific Standard Time"), "(GMT-05:00) SA Pacific Standard Time[Bogota Lima Quito]"},
            {new KeyValuePair<string, string>("13", "Eastern Standard Time"), "(GMT-05:00) Eastern Standard Time[New York]"},
            {new KeyValuePair<string, string>("14", "US Eastern Standard Time"), "(GMT-05:00) Eastern Standard Time [Indiana (East)][Indianapolis]"},
            {new KeyValuePair<string, string>("15", "SA Western Standard Time"), "(GMT-04:00) SA Western Standard Time[Caracas La Paz]"},
            {new KeyValuePair<string, string>("16", "Pacific SA Standard Time"), "(GMT-04:00) Pacific SA Standard Time[Santiago]"},
            {new KeyValuePair<string, string>("17", "Newfoundland Standard Time"), "(GMT-03:30) Newfoundland Standard Time[Newfoundland St Johns]"},
            {new KeyValuePair<string, string>("18", "E. South America Standard Time"), "(GMT-03:00) E. South America Standard Time[BrasiliaSao_Paulo]"},
            {new KeyValuePair<string, string>("19", "Argentina Standard Time"), "(GMT-03:00) SA Eastern Standard Time[Buenos Aires Georgetown]"},
            {new KeyValuePair<string, string>("20", "Mid-Atlantic Standard Time"), "(GMT-02:00) Mid-Atlantic Standard Time[South_Georgia]"},
            {new KeyValuePair<string, string>("21", "Azores Standard Time"), "(GMT-01:00) Azores Standard Time[Azores Cape Verde Island]"},
            {new KeyValuePair<string, string>("22", "UTC"), "(GMT) Universal Coordinated Time [Casablanca, Monrovia]"},
            {new KeyValuePair<string, string>("23", "GMT Standard Time"), "(GMT0) Greenwich Mean Time[Dublin Edinburgh Lisbon London]"},
            {new KeyValuePair<string, string>("24", "Romance Standard Time"), "(GMT+01:00) Romance Standard Time[Amsterdam CopenHagen Madrid Paris Vilnius]"},
            {new KeyValuePair<string, string>("25", "Central European Standard Time"), "(GMT+01:00) Central European Standard Time[Belgrade Sarajevo Skopje Sofija Zagreb]"},
            {new KeyValuePair<string, string>("26", "Central Europe Standard Time"), "(GMT+01:00) Central Europe Standard Time[Bratislava Budapest Ljubljana Prague Warsaw]"},
            {new KeyValuePair<string, string>("27", "W. Europe Standard Time"), "(GMT+01:00) W. Europe Standard Time[Brussels Berlin Bern Paris Rome Stockholm Vienna]"},
            {new KeyValuePair<string, string>("28", "GTB Standard Time"), "(GMT+02:00) GTB Standard Time[Athens Istanbul Minsk]"},
            {new KeyValuePair<string, string>("29", "E. Europe Standard Time"), "(GMT+02:00) E. Europe Standard Time[Bucharest]"},
            {new KeyValuePair<string, string>("30", "Egypt Standard Time"), "(GMT+02:00) Egypt Standard Time[Cairo]"},
            {new KeyValuePair<string, string>("31", "South Africa Standard Time"), "(GMT+02:00) South Africa Standard Time[Johannesburg Harare Pretoria]"},
            {new KeyValuePair<string, string>("32", "FLE Standard Time"), "(GMT+02:00) FLE Standard Time[Helsinki Riga Tallinn]"},
            {new KeyValuePair<string, string>("33", "Israel Standard Time"), "(GMT+02:00) Israel Standard Time[IsraelJerusalem]"},
            {new KeyValuePair<string, string>("34", "Arabic Standard Time"), "(GMT+03:00) Arabic Standard Time[Baghdad]"},
            {new KeyValuePair<string, string>("35", "Arab Standard Time"), "(GMT+03:00) Arab Standard Time[Kuwait Riyadh]"},
            {new KeyValuePair<string, string>("36", "Russian Standard Time"), "(GMT+03:00) Russian Standard Time[Moscow St. Petersburg Volgograd]"},
            {new KeyValuePair<string, string>("37", "E. Africa Standard Time"), "(GMT+03:00) E. Africa Standard Time[Nairobi]"},
            {new KeyValuePair<string, string>("38", "Iran Standard Time"), "(GMT+03:30) Iran Standard Time[Tehran]"},
            {new KeyValuePair<string, string>("39", "Arabian Standard Time"), "(GMT+04:00) Arabian Standard Time[Abu Dhabi Muscat]"},
            {new KeyValuePair<string, string>("40", "Caucasus Standard Time"), "(GMT+04:00) Caucasus Standard Time[Baku Tbilisi]"},
            {new KeyValuePair<string, string>("41", "Afghanistan Standard Time"), "(GMT+04:00) Afghanistan Standard Time[Kabul]"},
            {new KeyValuePair<string, string>("42", "Ekaterinburg Standard Time"), "(GMT+05:00) Ekaterinburg Standard Time[Ekaterinburg]"},
            {new KeyValuePair<string, string>("43", "West Asia Standard Time"), "(GMT+05:00) West Asia Standard Time[Islamabad Karachi Tashkent]"},
            {new KeyValuePair<string, string>("44", "India Standard Time"), "(GMT+05:30) India Standard Time[Mumbai Calcutta Chennai New Delhi]"},
            {new KeyValuePair<string, string>("45", "Central Asia Standard Time"), "(GMT+06:00) Central Asia Standard Time[Almaty Dhaka]"},
            {new KeyValuePair<string, string>("46", "Sri Lanka Standard Time"), "(GMT+06:00) Sri Lanka Standard Time[Columbo]"},
            {new KeyValuePair<string, string>("47", "SE Asia Standard Time"), "(GMT+07:00) SE Asia Standard Time[Bangkok Hanoi Jakarta]"},
            {new KeyValuePair<string, string>("48", "China Standard Time"), "(GMT+08:00) China Standard Time[Beijing Chongqing Hong Kong Urumqi]"},
            {new KeyValuePair<string, string>("49", "W. Australia Standard Time"), "(GMT+08:00) W. Australia Standard Time[Perth]"},
            {new KeyValuePair<string, string>("50", "Singapore Standard Time"), "(GMT+08:00) Singapore Standard Time[Singapore]"},
            {new KeyValuePair<string, string>("51", "Taipei Standard Time"), "(GMT+08:00) Taipei Standard Time[Taipei]"},
            {new KeyValuePair<string, string>("52", "Tokyo Standard Time"), "(GMT+09:00) Tokyo Standard Time[Osako Sapporo Tokyo]"},
            {new KeyValuePair<string, string>("53", "Korea Standard Time"), "(GMT+09:00) Korea Standard Time[Seoul]"},
            {new KeyValuePair<string, string>("54", "Yakutsk Standard Time"), "(GMT+09:00) Yakutsk Standard Time[Yakutsk]"},
            {new KeyValuePair<string, string>("55", "Cen. Australia Standard Time"), "(GMT+09:30) Cen. Australia Standard Time[Adelaide]"},
            {new KeyValuePair<string, string>("56", "AUS Central Standard Time"), "(GMT+09:30) AUS Central Standard Time[Darwin]"},
            {new KeyValuePair<string, string>("57", "E. Australia Standard Time"), "(GMT+10:00) E. Australia Standard Time[Brisbane]"},
            {new KeyValuePair<string, string>("58", "AUS Eastern Standard Time"), "(GMT+10:00) AUS Eastern Standard Time[Canberra Melbourne Sydney]"},
            {new KeyValuePair<string, string>("59", "West Pacific Standard Time"), "(GMT+10:00) West Pacific Standard Time[Guam Port Moresby]"},
            {new KeyValuePair<string, string>("60", "Tasmania Standard Time"), "(GMT+10:00) Tasmania Standard Time[Hobart]"},
            {new KeyValuePair<string, string>("61", "Vladivostok Standard Time"), "(GMT+10:00) Vladivostok Standard Time[Vladivostok]"},
            {new KeyValuePair<string, string>("62", "Magadan Standard Time"), "(GMT+11:00) Central Pacific Standard Time[Magadan Solomon Is New Caledonia]"},
            {new KeyValuePair<string, string>("63", "New Zealand Standard Time"), "(GMT+12:00) New Zealand Standard Time[Auckland Wellington]"},
            {new KeyValuePair<string, string>("64", "Fiji Standard Time"), "(GMT+12:00) Fiji Standard Time[Fiji Kamchatka Marshall Is]"}
        };
    }
}
