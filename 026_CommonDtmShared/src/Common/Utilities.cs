/*
 * Static helpers for naming sketch view controls: an ADxx control id yields a number, which
 * together with a parameter set forms an Sxyz id that is lowercased and joined to a fixed base
 * name. The class also strips units from numeric text and compares enum item lists.
 */
namespace CommonDtmShared.Common
{
    using System;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Text.RegularExpressions;

    public static class Utilities
    {
        public const uint DefaultTooltipLineLength = 45;

        /// <summary>
        /// Told when the checksum of a packaging tool does not match, so no file is made with it.
        /// </summary>
        public const string Checksum_Validation_Warning_Message = "The checksum validation of the packaging tool failed: the file was not created.";

        public const string Warning_Title = "Warning";

        private const string SketchviewUserControlBaseName = "SketchviewUserControl";

        public static string GetValueWithoutUnit(string numericText)
        {
            if (string.IsNullOrEmpty(numericText))
            {
                return string.Empty;
            }
            // Keeps the text before the first space: "12.5 mA" gives "12.5", text with no space is
            // returned whole, and a leading space gives an empty string.
            return numericText.Split(' ')[0];
        }

        /// <summary>
        /// Example: Set2 with "AD07" gives 7, then "S207", then "s207SketchviewUserControl".
        /// </summary>
        public static string BuildSxyzControlName(ParameterSet parameterSet, string adxxControlId)
        {
            var parameterNumber = GetADxxParameterControlNumber(adxxControlId);

            return BuildSketchviewControlName(BuildSxyzParameterId(parameterSet, parameterNumber));
        }

        public static string BuildSxyzParameterId(ParameterSet parameterSet, int parameterNumber)
        {
            // The d2 format pads to at least two digits and never truncates: 5 gives "05" and 123
            // gives "123".
            return string.Format("S{0}{1}", (int)parameterSet, parameterNumber.ToString("d2", CultureInfo.InvariantCulture));
        }

        public static string BuildSketchviewControlName(string parameterId, string suffix)
        {
            var controlName = string.Empty;
            if (parameterId != null)
            {
                // A null suffix is formatted as empty.
                controlName = string.Format("{0}{1}{2}", parameterId.ToLowerInvariant(), SketchviewUserControlBaseName, suffix);
            }
            return controlName;
        }

        public static int GetADxxParameterControlNumber(string adxxControlId)
        {
            const string AdFormat = "^(AD|ad)(?<Index>\\d+)";

            var regex = new Regex(AdFormat, RegexOptions.Compiled);
            var matchResult = regex.Match(adxxControlId);
            int parameterNumber;
            // The match must start at the beginning of the string and accepts only AD or ad. No
            // match, an empty capture, or a number too big for int makes TryParse fail and returns
            // 0, while a null id throws in Regex.Match.
            int.TryParse(matchResult.Groups["Index"].Value, NumberStyles.Integer, CultureInfo.CurrentCulture, out parameterNumber);

            return parameterNumber;
        }

        private static string BuildSketchviewControlName(string parameterId)
        {
            return BuildSketchviewControlName(parameterId, string.Empty);
        }

        /// <summary>
        /// Two null lists count as unequal. Items are compared ordinally and by position, so
        /// reordered lists differ and two empty lists are equal.
        /// </summary>
        public static bool AreEnumItemsEqual(Collection<string> oldEnumItems, Collection<string> newEnumItems)
        {
            if (oldEnumItems == null)
            {
                return false;
            }

            if (newEnumItems == null)
            {
                return false;
            }

            if (oldEnumItems.Count != newEnumItems.Count)
            {
                return false;
            }

            var retVal = true;

            for (var index = 0; index < oldEnumItems.Count; index++)
            {
                if (string.Equals(oldEnumItems[index], newEnumItems[index]))
                {
                    continue;
                }

                retVal = false;
                break;
            }

            return retVal;
        }
    }
}
