/*
 * Holds a north/east/elevation offset with a test for all zeros, plus extension methods that test,
 * set and clear bits in FeatureSourceType and SolutionType flag values.
 */
using System;

namespace Services.Pcl.Utils
{
    public class SinglePointOffset
    {
        public double northOffset;
        public double eastOffset;
        public double elevationOffset;

        public bool IsDefaultValue()
        {
            // Double.Equals treats −0 as equal to 0, but NaN is not, so an offset holding NaN does
            // not count as default.
            return northOffset.Equals(0d) && eastOffset.Equals(0d) && elevationOffset.Equals(0d);
        }
    }

    public static class FeatureSourceTypeExt
    {
        public static bool Contains(this FeatureSourceType flags, FeatureSourceType flag)
        {
            // True only when every bit of flag is set: flags A|B tested against A|C gives false,
            // and a zero flag always gives true.
            return (flags & flag) == flag;
        }

        public static FeatureSourceType Add(this FeatureSourceType flags, FeatureSourceType flag)
        {
            // Enum values are copied, so the caller must assign the returned value to keep the
            // added bits.
            return flags | flag;
        }

        public static FeatureSourceType Remove(this FeatureSourceType flags, FeatureSourceType flag)
        {
            // Clears the bits through Int64, the underlying type of the flags.
            return (FeatureSourceType)((Int64)flags & ~(Int64)flag);
        }
    }

    public static class SolutionTypeExt
    {
        public static bool Contains(this SolutionType flags, SolutionType flag)
        {
            return (flags & flag) == flag;
        }

        public static SolutionType Add(this SolutionType flags, SolutionType flag)
        {
            return flags | flag;
        }

        public static SolutionType Remove(this SolutionType flags, SolutionType flag)
        {
            // Clears the bits through Int32: A|B with B removed gives A, and removing a bit that
            // is not set returns flags unchanged.
            return (SolutionType)((Int32)flags & ~(Int32)flag);
        }
    }
}
