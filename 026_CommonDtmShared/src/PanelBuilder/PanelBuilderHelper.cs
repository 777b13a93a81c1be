using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace CommonDtmShared.PanelBuilder
{
    /// <summary>
    /// Contains helper methods for panel builder
    /// </summary>
    public class PanelBuilderHelper : IDisposable
    {
        #region Public methods

        /// <summary>
        /// Populates the country list.
        /// </summary>
        /// <returns>List of countries with code as key and name as value</returns>
        public List<KeyValuePair<string, string>> PopulateCountryList()
        {
            // The list is built once per instance and cached; Dispose clears it, so a later call
            // rebuilds it.
            if (countries == null)
            {
                countries = new List<KeyValuePair<string, string>>();
                foreach (var culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
                {
                    // Several specific cultures share one region, so the same code and name pair
                    // comes up more than once here.
                    RegionInfo region;
                    try
                    {
                        region = new RegionInfo(culture.LCID);
                    }
                    catch (ArgumentException)
                    {
                        // Cultures without a unique numeric id cannot be mapped this way and are skipped.
                        continue;
                    }

                    var keyValuePair = new KeyValuePair<string, string>(region.Name, region.EnglishName);

                    // Contains compares both key and name, so one entry per region is kept and the
                    // first culture seen wins the order.
                    if (!countries.Contains(keyValuePair))
                    {
                        countries.Add(keyValuePair);
                    }
                }
            }

            return countries;
        }

        /// <summary>
        /// Get the country name from its country code
        /// </summary>
        /// <param name="countryCode">country code</param>
        /// <returns>country name</returns>
        public string GetCountryNameFromCode(string countryCode)
        {
            // Any failure while building or searching the list falls back to the current region
            // instead of throwing to the caller.
            try
            {
                this.PopulateCountryList();

                if (!string.IsNullOrEmpty(countryCode) && this.countries != null)
                {
                    // The match is exact and case-sensitive on the region name.
                    KeyValuePair<string, string> country = this.countries.FirstOrDefault(x => x.Key == countryCode);

                    // FirstOrDefault returns a pair with null key and value when nothing matches,
                    // so comparing against default detects a miss.
                    if (!country.Equals(default(KeyValuePair<string, string>)))
                    {
                        return country.Value;
                    }
                }

                // Null, empty or unknown codes all return the English name of the machine's
                // current region.
                return RegionInfo.CurrentRegion.EnglishName;
            }
            catch (Exception)
            {
                return RegionInfo.CurrentRegion.EnglishName;
            }
        }
        #endregion

        #region Private methods

        #region IDisposable methods

        /// <summary>
        /// Implementing the inherited Dispose method
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Actual implementation of Dispose
        /// </summary>
        /// <param name="disposing">Determines whether managed objects should be disposed or not</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the cached list is released; the class holds no unmanaged resources, so no
            // finalizer is needed.
            if (disposing)
            {
                //// Free other state (Managed objects) 
                //// Set large fields to null.
                this.countries = null;
            }
        }
        #endregion

        #endregion

        #region Private Attributes
        /// <summary>
        /// Contains the list of countries
        /// </summary>
        private List<KeyValuePair<string, string>> countries;
        #endregion
    }
}
