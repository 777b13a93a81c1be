/*
 * Holds descriptive string attributes of a reference unit as a serializable, clonable record.
 * Equals compares only Reference and ignores every other property.
 */
namespace OpalDtmKernelPanels.TopologyPanel
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// 参考器相关信息的记录类。
    /// </summary>
    [Serializable]
    public class ReferenceInfo : ICloneable
    {
        #region private member.
        /// <summary>
        /// These backing fields start as empty strings, so SinglePhase and ThreePhase read "" on a
        /// new instance, while the auto-properties read null until set.
        /// </summary>
        private string singlePhase = string.Empty;
        private string threePhase = string.Empty;
        #endregion
        #region public propertys.
        public string Reference { get; set; }
        public string IP { get; set; }
        public string HP { get; set; }
        public string Power { get; set; }
        public string Family { get; set; }
        public string Current { get; set; }
        public string FirmwareVersion { get; set; }
        public string Version { get; set; }
        public string NCV { get; set; }   
        public string VCAL { get; set; }
        public string CTVU { get; set; }

        public string SinglePhase
        {
            get => singlePhase;
            set => singlePhase = value;
        }

        public string ThreePhase
        {
            get => threePhase;
            set => threePhase = value;
        }
        #endregion
        #region override methods
        /// <summary>
        /// 重写比较方法,由于可能存在未初始化的null值,因此需要对所有权限进行null值保护
        /// </summary>
        /// <param name="obj">目标对象,若类型不符则直接返回false</param>
        /// <returns>若存在null值或者Reference不相等的结果都视为不相等,若Reference相等则视为相等,返回true</returns>
        public override bool Equals(object obj)
        {
            ReferenceInfo info = null;
            if (obj != null)
            {
                info = obj as ReferenceInfo;
            }
            // A null or empty Reference on the argument gives false, so an instance whose
            // Reference is empty is not equal even to itself.
            if (info == null || string.IsNullOrEmpty(info.Reference))
            {
                return false;
            }
            if (Reference != null)
            {
                // This is an ordinal, case-sensitive comparison, so "A1" and "a1" differ.
                return Reference.Equals(info.Reference);
            }
            return false;

        }
        #endregion
        /// <summary>
        /// 实现浅拷贝，克隆当前对象
        /// </summary>
        /// <returns>克隆对象</returns>
        public object Clone()
        {
            // Every member is a string, which is immutable, so setting a property on the copy
            // never changes the original.
            return MemberwiseClone();
        }
    }
}
