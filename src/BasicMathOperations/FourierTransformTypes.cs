using System;

namespace BasicMathOperations
{
    /// <summary>
    /// Type of Fast Fourier Transformation. [dtnuv1], [fft]
    /// </summary>
    public enum FourierTransformTypes // [dtnuv1]
    {
        /// <summary>
        /// Values run 0 to 3 in declaration order, starting from FFT_Complex.
        /// </summary>
        FFT_Complex = 0,
        FFT_Real,
        FFT_Forward,
        FFT_Inverse
    }
}
