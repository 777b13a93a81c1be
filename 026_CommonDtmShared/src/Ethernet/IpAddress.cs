/*
 * Keeps one dotted four-part address in two forms: the text in ipValue and the per-part strings in
 * paramValues. A parallel list of four parameter codes names each part. Setting IP splits the text
 * into parts, and setting IpValues with exactly four parts rebuilds the text, so either side can
 * be the source. Codes and values are matched by position: the code at index i names the value at
 * index i, which lets the lookup and UpdateIpAddress methods go from a code to a part. The
 * four-string constructor sets both forms directly and leaves the codes unset until IpCodes is
 * assigned.
 */
using System;
using System.Collections.Generic;

namespace CommonDtmShared.Ethernet
{
    /// <summary>
    /// Dotted address with its four parameter codes and byte values. IP and IpValues are kept in
    /// step: setting either one rebuilds the other.
    /// </summary>
    [Serializable]
    public class IpAddress
    {
        private string ipValue;
        /// <summary>
        /// Parameter codes by part position; any list is stored, but the getter and
        /// ParamIndexByCode treat any size other than four as absent.
        /// </summary>
        private List<string> paramCodes;
        /// <summary>
        /// Part strings by position; it may hold a list of any size, in which case IpValues reads
        /// as null.
        /// </summary>
        private List<string> paramValues;

        public bool IsModified { get; set; }

        public bool IsModifiedCv { get; set; }

        public string IP
        {
            get { return ipValue; }
            set
            {
                // A null address fails at the Split call. A text without exactly three dots still
                // stores its parts, but IpValues then reads null and ipValue keeps the given text.
                ipValue = value;
                List<string> ip = new List<string>();
                string[] ipBytes = ipValue.Split('.');
                ip.AddRange(ipBytes);
                IpValues = ip;
            }
        }

        public List<string> IpCodes
        {
            get
            {
                // Returns null unless exactly four codes are stored, so callers get all four or
                // none.
                if (paramCodes != null && paramCodes.Count == 4) 
                    return paramCodes;
                return null;
            }
            set { paramCodes = value; }
        }

        public List<string> IpValues
        {
            get
            {
                if (paramValues != null && paramValues.Count == 4)
                    return paramValues;
                return null;
            }
            set
            {
                paramValues = value;
                if (paramValues != null && paramValues.Count == 4)
                {
                    ipValue = String.Format(paramValues[0] + "." + paramValues[1] + "." + paramValues[2] + "." +
                                            paramValues[3]);
                }
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public IpAddress()
        {            
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="addr"></param>
        public IpAddress(string addr)
        {
            IP = addr;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="A"></param>
        /// <param name="B"></param>
        /// <param name="C"></param>
        /// <param name="D"></param>
        public IpAddress(string A, string B, string C, string D)
        {
            // Bypasses the property setters and assigns both forms directly; paramCodes stays
            // null.
            ipValue = String.Format(A + "." + B + "." + C + "." + D);
            paramValues = new List<string> {A, B, C, D};
        }

        /// <summary>
        /// Method to return ParamCode by index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public string ParamCodeByIndex(int index)
        {
            // Only indices 0 to 3 are served; any other index, a null list or a null entry returns
            // null. Unlike IpCodes, this does not check for four entries, so a shorter list throws
            // for an index past its end.
            switch (index)
            {
                case 0:
                    if (paramCodes != null && paramCodes[0] != null)
                        return paramCodes[0];
                    break;
                case 1:                   
                    if (paramCodes != null && paramCodes[1] != null)
                        return paramCodes[1];
                    break;
                case 2:
                    if (paramCodes != null && paramCodes[2] != null)
                        return paramCodes[2];
                    break;
                case 3:
                    if (paramCodes != null && paramCodes[3] != null)
                        return paramCodes[3];
                    break;                
            }
            return null;
        }

        /// <summary>
        /// Method to find the index of ParamCode
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public int ParamIndexByCode(String code)
        {
            if (paramCodes != null && paramCodes.Count == 4)
            {
                // With duplicate codes, the position of the first match is returned.
                if (paramCodes.Contains(code))
                {
                    return paramCodes.IndexOf(code);
                }
            }
            // -1 also results when fewer or more than four codes are stored, even if the code is
            // present.
            return -1;
        }

        /// <summary>
        /// Method to find the ParamValue by index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public string ParamValueByIndex(int index)
        {
            // Same bounds and null rules as ParamCodeByIndex, read from the values list.
            switch (index)
            {
                case 0:
                    if (paramValues != null && paramValues[0] != null)
                        return paramValues[0];
                    break;
                case 1:
                    if (paramValues != null && paramValues[1] != null)
                        return paramValues[1];
                    break;
                case 2:
                    if (paramValues != null && paramValues[2] != null)
                        return paramValues[2];
                    break;
                case 3:
                    if (paramValues != null && paramValues[3] != null)
                        return paramValues[3];
                    break;
            }
            return null;
        }

        /// <summary>
        /// Method to find the ParamValue by ParamCode
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public string ParamValueByCode(String code)
        {
            if (paramCodes != null && paramCodes.Contains(code))
            {
                // For codes {"IC01","IC02","IC03","IC04"} and values {"192","168","0","10"},
                // "IC03" gives index 2 and returns "0". Only the values list is checked for four
                // entries here, not the codes list.
                int i = paramCodes.IndexOf(code);
                if (paramValues != null && paramValues.Count == 4)
                {
                    return paramValues[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Method to update the IP address
        /// </summary>
        /// <param name="indexOfChangedCode"></param>
        /// <param name="changedValue"></param>
        /// <returns></returns>
        public string UpdateIpAddress(int indexOfChangedCode, byte changedValue)
        {
            String[] temp = ipValue.Split('.');
            temp[indexOfChangedCode] = changedValue.ToString();
            paramValues[indexOfChangedCode] = changedValue.ToString();
            ipValue = String.Join(".", temp);
            return ipValue;
        }

        /// <summary>
        /// Method to update the IP address
        /// </summary>
        /// <param name="code"></param>
        /// <param name="changedValue"></param>
        /// <returns></returns>
        public string UpdateIpAddress(String code, String changedValue)
        {
            // Goes through ParamIndexByCode, so an unknown code, or a code list without exactly
            // four entries, returns null and changes nothing.
            int idxOfChangedCode = ParamIndexByCode(code);
            if (idxOfChangedCode >= 0 && idxOfChangedCode < 4)
            {
                // The value is stored as given, first in the list and then at the same position in
                // the text; the return is the new dotted address.
                paramValues[idxOfChangedCode] = changedValue;
                String[] temp = ipValue.Split('.');
                temp[idxOfChangedCode] = changedValue;
                ipValue = String.Join(".", temp);
                return ipValue;
            }
            return null;
        }
    }
}
