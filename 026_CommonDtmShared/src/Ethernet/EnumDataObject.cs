/*
 * Serializable id/label pair whose identity is its id alone. Equality, the hash code and both
 * operators compare only Id, so two objects with the same id but different labels are equal. The
 * id is fixed at construction while the label can be changed, and Label falls back to the id when
 * no label text is set.
 */
using System;

namespace CommonDtmShared.Ethernet
{
    [Serializable]
    public sealed class EnumDataObject
    {
        /// <summary>
        /// id
        /// </summary>
        private readonly string id;

        /// <summary>
        /// display label
        /// </summary>
        private string label;


        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="label">display label</param>
        public EnumDataObject(string id, string label)
        {
            this.id = id;
            this.label = label;
        }

        /// <summary>
        /// id
        /// </summary>
        public string Id
        {
            get { return this.id; }
        }

        /// <summary>
        /// display label
        /// </summary>
        public string Label
        {
            get
            {
                if (!string.IsNullOrEmpty(this.label))
                {
                    return this.label;
                }

                // A null or empty label displays as the id; for example, new EnumDataObject("3",
                // "") shows "3".
                return this.id;
            }

            set
            {
                this.label = value;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if ((object)this == obj)
            {
                return true;
            }

            // An exact type check means an object of any other type never equals this one, even if
            // it carries the same id.
            if (obj.GetType() != typeof(EnumDataObject))
            {
                return false;
            }

            return this.Equals((EnumDataObject)obj);
        }

        public bool Equals(EnumDataObject obj)
        {
            if ((object)obj == null)
            {
                return false;
            }

            if ((object)this == (object)obj)
            {
                return true;
            }

            return obj.Id == this.id;
        }

        public override int GetHashCode()
        {
            // Hashes the id, consistent with Equals; a null id throws NullReferenceException here.
            return this.id.GetHashCode();
        }

        public static bool operator ==(EnumDataObject left, EnumDataObject right)
        {
            bool ret = false;

            // The same reference, including both operands being null, is equal; a null left
            // operand with a non-null right one is unequal.
            if ((object)left == (object)right)
            {
                ret = true;
            }
            else if ((object)left != null)
            {
                ret = left.Equals(right);
            }

            return ret;
        }

        public static bool operator !=(EnumDataObject left, EnumDataObject right)
        {
            bool ret = true;

            if ((object)left == (object)right)
            {
                ret = false;
            }
            else if ((object)left != null)
            {
                ret = !left.Equals(right);
            }

            return ret;
        }
    }
}
