using System;

namespace Views.WPF
{
    /// <summary>
    /// Comparisons of layout values that treat two numbers within rounding error of each other as
    /// equal, so animations and layout passes settle instead of chasing the last few bits.
    /// </summary>
    public static class DoubleUtil
    {
        /// <summary>
        /// Relative to the size of the values compared, with a floor of 1 so values near zero still
        /// get an absolute tolerance.
        /// </summary>
        private const double m_tolerance = 1e-9;

        public static bool AreClose(double value1, double value2)
        {
            // Exact equality also covers equal infinities, whose difference is not a number.
            if (value1 == value2)
            {
                return true;
            }

            return Math.Abs(value1 - value2) <= m_tolerance * (Math.Abs(value1) + Math.Abs(value2) + 1.0);
        }

        public static bool GreaterThan(double value1, double value2)
        {
            return value1 > value2 && !AreClose(value1, value2);
        }

        public static bool LessThan(double value1, double value2)
        {
            return value1 < value2 && !AreClose(value1, value2);
        }
    }
}
