/*
 * Holds one peak from FindPeaks: the Real fields keep the sample index and height, while
 * PeakLocation and PeakHeight get the interpolated values.
 */
namespace BasicMathOperations
{
    /************************************************************************/
    public class PeakData
    {
        public double PeakLocation;
        public double PeakHeight;
        public double RealPeakLocation;
        public double RealPeakHeight;

    }
}
