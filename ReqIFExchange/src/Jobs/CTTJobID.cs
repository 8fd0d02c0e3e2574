using System;

namespace ReqIFExchange.Jobs
{
    /// <summary>
    /// Uniquely identifies a job that is managed by the job manager.
    /// </summary>
    public class CTTJobID : ICloneable
    {
        private Guid id;

        /// <summary>
        /// Construct a job identifier from an existing unique identifier.
        /// </summary>
        public CTTJobID(Guid id)
        {
            this.id = id;
        }

        /// <summary>
        /// Create a new, unique job identifier.
        /// </summary>
        public static CTTJobID CreateUniqueKey()
        {
            return new CTTJobID(Guid.NewGuid());
        }

        public object Clone()
        {
            return new CTTJobID(id);
        }

        public override bool Equals(object other)
        {
            var result = false;
            var otherID = other as CTTJobID;
            if (otherID != null)
            {
                // Two IDs are equal exactly when their GUIDs match, which is what lets separately
                // built instances find the same dictionary entry.
                result = id == otherID.id;
            }
            else
            {
                result = false;
            }
            return result;
        }

        public override int GetHashCode()
        {
            // Hashes only the GUID, so it stays consistent with Equals.
            return HashCode.Combine(id);
        }

        public override string ToString()
        {
            return id.ToString();
        }
    }
}
