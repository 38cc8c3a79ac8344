using System;

namespace Contracts
{
    /// <summary>
    /// Identifies one call for its whole life. The connector numbers calls from 1, so None (0) and
    /// default(CallRef) stand for no call. ToString gives the bare number, as the logs show it.
    /// </summary>
    public struct CallRef : IEquatable<CallRef>
    {
        private readonly int m_value;

        public static readonly CallRef None = new CallRef(0);

        public CallRef(int value)
        {
            m_value = value;
        }

        public bool Equals(CallRef other)
        {
            return m_value == other.m_value;
        }

        public override bool Equals(object obj)
        {
            return obj is CallRef && Equals((CallRef)obj);
        }

        public override int GetHashCode()
        {
            return m_value;
        }

        public override string ToString()
        {
            return m_value.ToString();
        }

        public static bool operator ==(CallRef left, CallRef right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(CallRef left, CallRef right)
        {
            return !left.Equals(right);
        }

        public static explicit operator uint(CallRef callRef)
        {
            return (uint)callRef.m_value;
        }
    }
}
