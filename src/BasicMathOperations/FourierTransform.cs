/*
 * Computes a power-of-two FFT of spectroscopic array data, in place on double arrays.
 * RotateAndFourierTransformArray resizes the input to 2^Log2Size points, rotates it so the sample
 * at PeakLocation comes first, and hands it to DoFFT as real forward data. DoFFT checks the size,
 * then chains the private steps in a fixed order: a bit-reversal permutation (DoBitInvert), a
 * radix-4 complex FFT (CFFTRadix4), and for real data an unpacking pass (UnPackArray). These steps
 * agree on one layout: N/2 complex points, with real parts in the first half of the array and
 * imaginary parts in the second half.
 */
using System;

namespace BasicMathOperations
{
    /// <summary>
    /// Holds no fields, so one instance can serve any number of arrays; every method changes the
    /// array it is given.
    /// </summary>
    public class FourierTransform
    {
        #region public methods
        public FourierTransform()
        {
        }

        /// <summary>
        /// ResultArray always has exactly 2^Log2Size points, whatever the input length. Rotation
        /// and the forward real FFT then run on that new array, so DataArray itself is never
        /// changed.
        /// </summary>
        public bool RotateAndFourierTransformArray(double[] DataArray, int Log2Size, int PeakLocation, out double[] ResultArray)
        {
            bool Status = true;
            int dim = 0;
            int i = 0;
            int ArraySize = 0;
            double A = 0;
            double B = 0;
            double A20 = 0;

            ArraySize = DataArray.GetLength(0);
            dim = 1;
            // With Log2Size = 10, dim becomes 1024.
            dim <<= Log2Size;
            ResultArray = new double[dim];
            int ResultSize = ResultArray.GetLength(0);
            if (dim > ArraySize)
            {
                // Zero fill and expand the interferogram.
                for (i = 0; i < ArraySize; i++)
                {
                    ResultArray[i] = DataArray[i];
                }
                A = ResultArray[0];
                B = ResultArray[ArraySize - 1];
                // The padding falls linearly from the last sample B toward the first sample A,
                // stopping one step short of A so the data wraps smoothly. With 4 input points,
                // dim = 8, A = 0 and B = 5: A20 = 5/5 = 1, so indices 4 to 7 get 4, 3, 2, 1.
                A20 = (B - A) / (dim - ArraySize + 1);
                for (i = ArraySize; i < dim; i++)
                {
                    ResultArray[i] = B - A20 * (i - ArraySize + 1);
                }
            }
            else
            {
                // Here dim is no larger than ArraySize, so the input is cut down to its first dim
                // points.
                for (i = 0; i < dim; i++)
                {
                    ResultArray[i] = DataArray[i];
                }
            }

            // Perform the rotation of the array.
            Status = DoRotate(ResultArray, PeakLocation);

            // The transform runs only after a successful rotation, and it uses the real forward
            // path.
            if (Status == true)
            {
                // Fourier transform the complete array.
                Status = DoFFT(ResultArray, FourierTransformTypes.FFT_Real, FourierTransformTypes.FFT_Forward);
            }
            return Status;
        }

        /// <summary>
        /// Rotates DataArray left by PeakLocation places, in place. [a,b,c,d,e] with PeakLocation 2
        /// becomes [c,d,e,a,b]. PeakLocation must be between 0 and the array length: a negative
        /// value fails when Temp is allocated, and a larger one indexes past the end. The method
        /// returns true whenever it completes.
        /// </summary>
        public bool DoRotate(double[] DataArray, int PeakLocation)
        {
            bool Status = true;
            double[] Temp = new double[PeakLocation];
            int Size = DataArray.GetLength(0);

            for (int i = 0; i < PeakLocation; i++)
            {
                Temp[i] = DataArray[i];
            }
            int j = PeakLocation;
            int k = 0;
            // The tail moves forward before the saved head is written back, so no element is
            // overwritten before it has been read.
            while (j < Size)
            {
                DataArray[k] = DataArray[j];
                j++;
                k++;
            }
            j = 0;
            while (j < PeakLocation)
            {
                DataArray[k] = Temp[j];
                j++;
                k++;
            }

            return Status;
        }


        /// <summary>
        /// Length N must be a power of two and at least 16; otherwise nothing is changed and false
        /// is returned. FFT_Complex treats the array as N/2 complex points, split into halves. Real
        /// forward data takes N plain samples and leaves the unpacked spectrum in the split layout.
        /// Real inverse data reverses that and returns N interleaved samples.
        /// </summary>
        public bool DoFFT(double[] DataArray, FourierTransformTypes TransformType, FourierTransformTypes Direction)
        {
            bool result = false;

            int Size = DataArray.GetLength(0);
            if (Size >= 16)
            {
                int p;
                // If N is not a power of two, the loop ends with p = 31. 1 << 31 is negative, so
                // the size check below fails.
                for (p = 1; p <= 30; p++)
                {
                    if (Size == (1 << p))
                        break;
                }
                int NewSize = 1 << p;
                int HalfSize = NewSize / 2;
                if (Size == NewSize)
                {
                    // Each half is bit-reversed on its own with p-1 bits, because the complex FFT
                    // runs on N/2 points.
                    if (TransformType == FourierTransformTypes.FFT_Complex)
                    {
                        result = DoBitInvert(DataArray, 0, p - 1);
                        if (result == true)
                        {
                            result = DoBitInvert(DataArray, HalfSize, p - 1);
                        }
                        if (result == true)
                        {
                            result = CFFTRadix4(DataArray, p - 1, Direction);
                        }
                    }
                    else
                    {
                        if (Direction == FourierTransformTypes.FFT_Forward)
                        {
                            // Reversing all p bits of the whole array sends even-indexed samples
                            // to the real half and odd-indexed samples to the imaginary half. Each
                            // half also ends up in bit-reversed order, so N real samples become
                            // N/2 packed complex points.
                            result = DoBitInvert(DataArray, 0, p);
                            if (result == true)
                            {
                                result = CFFTRadix4(DataArray, p - 1, Direction);
                            }
                            if (result == true)
                            {
                                result = UnPackArray(DataArray, p, Direction);
                            }
                        }
                        else
                        {
                            // The inverse runs the forward steps backwards: it repacks first, then
                            // permutes each half and runs the inverse complex FFT.
                            result = UnPackArray(DataArray, p, Direction);
                            if (result == true)
                            {
                                result = DoBitInvert(DataArray, 0, p - 1);
                            }
                            if (result == true)
                            {
                                result = DoBitInvert(DataArray, HalfSize, p - 1);
                            }
                            if (result == true)
                            {
                                result = CFFTRadix4(DataArray, p - 1, Direction);
                            }
                            if (result == true)
                            {
                                // Interleaves the real and imaginary halves back into even and odd
                                // positions. This undoes the split made by the forward path:
                                // DataCopy[2j] = real[j] and DataCopy[2j+1] = imag[j].
                                double[] DataCopy = new double[Size];
                                int j = 0;
                                int i = 0;
                                for (j = 0; j < HalfSize; j++)
                                {
                                    DataCopy[i++] = DataArray[j];
                                    DataCopy[i++] = DataArray[j + HalfSize];
                                }
                                for (j = 0; j < Size; j++)
                                {
                                    DataArray[j] = DataCopy[j];
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Bit-reversal permutation of 2^Log2Size elements starting at Offset. J tracks the
        /// bit-reversed value of K. Swapping only when K &lt; J moves each pair once. For 8
        /// elements, K=1 pairs with J=4 and K=3 pairs with J=6, so 1 and 4 swap, and 3 and 6 swap.
        /// </summary>
        private bool DoBitInvert(double[] DataArray, int Offset, int Log2Size)
        {
            long K;
            long M;
            long SizeOfArray = 1 << Log2Size;
            long BitMask;

            long J = BitMask = SizeOfArray / 2;
            // The first and last indices reverse onto themselves, so the loop skips them.
            for (K = 1; K < SizeOfArray - 1; K++)
            {
                if (K < J)
                {
                    double Temp = DataArray[K + Offset];
                    DataArray[K + Offset] = DataArray[J + Offset];
                    DataArray[J + Offset] = Temp;
                }
                M = BitMask;
                // Adds one to J in reversed bit order: the carry clears set bits from the top
                // down, then sets the first clear bit.
                while (J >= M)
                {
                    J -= M;
                    M >>= 1;
                }
                J += M;
            }
            return (true);
        }

        /// <summary>
        /// Radix-4 decimation-in-time FFT on 2^Log2Size complex points. It expects bit-reversed
        /// input, real parts at [0, SizeOfArray) and imaginary parts at [SizeOfArray,
        /// 2*SizeOfArray). No 1/N scaling is applied in either direction.
        /// </summary>
        private bool CFFTRadix4(double[] DataArray, int Log2Size, FourierTransformTypes Direction)
        {
            int I, J, K, M;
            int N1, N2, N3, N4;
            int N1pomI, N1pomI2, N1pomI3;
            int j16;
            int SizeOfArray = 0;

            // Sine table of the roots of one
            double[] RootOfOne = { -0.7071067811865475,
				-0.3826834323650898,
				-0.1950903220161282,
				-0.0980171403295606,
				-0.04906767432741801,
				-0.02454122852291229,
				-0.01227153828571993,
				-0.006135884649154475,
				-0.003067956762965976,
				-0.001533980186284765,
				-0.0007669903187427045,
				-0.0003834951875713956,
				-0.0001917475973107033,
				-9.587379909597734e-05,
				-4.793689960306688e-05,
				-2.396844980841822e-05,
				-1.198422490506971e-05 };

            // Cosine table of the roots of one
            double[] RootOfOne2 = { 0.7071067811865476,
				0.9238795325112867,
				0.9807852804032304,
				0.9951847266721969,
				0.9987954562051724,
				0.9996988186962042,
				0.9999247018391445,
				0.9999811752826011,
				0.9999952938095762,
				0.9999988234517019,
				0.9999997058628822,
				0.9999999264657179,
				0.9999999816164293,
				0.9999999954041073,
				0.9999999988510268,
				0.9999999997127567,
				0.9999999999281892 };

            // Here SizeOfArray counts complex points, i.e. half the array. Entry n of the two
            // tables holds the sine and cosine of -pi/2^(n+2), starting with -pi/4 and halving
            // each time.
            SizeOfArray = 1 << Log2Size;

            // Initialize directional sums
            if (Direction == FourierTransformTypes.FFT_Inverse)
            {
                // Negating the imaginary parts before and after a forward transform gives the
                // inverse transform by conjugation.
                for (I = 0; I < SizeOfArray; I++)
                {
                    DataArray[SizeOfArray + I] = -DataArray[SizeOfArray + I];
                }
            }

            double Temp, Temp2;
            // Radix-4 stages each take two bits of Log2Size. An odd count first gets one radix-2
            // stage on adjacent pairs, then the radix-4 stages start with span 2 and the -pi/4
            // step angle.
            if ((Log2Size % 2) != 0)
            {
                // Odd powers of 2
                I = 0;
                K = 1;
                while (I < SizeOfArray)
                {
                    Temp = DataArray[I] + DataArray[K];
                    DataArray[K] = DataArray[I] - DataArray[K];
                    DataArray[I] = Temp;
                    Temp2 = DataArray[SizeOfArray + I] + DataArray[SizeOfArray + K];
                    DataArray[SizeOfArray + K] = DataArray[SizeOfArray + I] - DataArray[SizeOfArray + K];
                    DataArray[SizeOfArray + I] = Temp2;
                    I += 2;
                    K += 2;
                }
                M = 2;
                J = 2;
                j16 = 0;
            }
            else
            {
                // Even powers of 2
                M = 1;
                J = 1;
                j16 = 1;
            }

            double W2, W3, XT, Co2, Si2, Co3, Si3;
            double YT, ZT;
            double pomJ;
            double Co1, Si1, CoStep, SiStep;
            // Each pass uses butterflies of span M in blocks of 4M. M quadruples each pass until
            // every bit of Log2Size is used.
            for (; J <= Log2Size; J += 2)
            {
                N4 = 4 * M;
                N2 = M;
                N3 = N2 + N2;
                N1 = N2 + N3;
                // The first butterfly of each block has a twiddle factor of one, so it needs only
                // additions.
                for (I = 0; I < SizeOfArray; I += N4)
                {
                    N1pomI = I + N2;
                    N1pomI2 = I + N3;
                    N1pomI3 = I + N1;
                    Temp = DataArray[I] + DataArray[N1pomI];
                    W2 = DataArray[I] - DataArray[N1pomI];
                    W3 = DataArray[N1pomI2] + DataArray[N1pomI3];
                    XT = DataArray[N1pomI2] - DataArray[N1pomI3];
                    Temp2 = DataArray[SizeOfArray + I] + DataArray[SizeOfArray + N1pomI];
                    YT = DataArray[SizeOfArray + I] - DataArray[SizeOfArray + N1pomI];
                    pomJ = DataArray[SizeOfArray + N1pomI2] + DataArray[SizeOfArray + N1pomI3];
                    ZT = DataArray[SizeOfArray + N1pomI2] - DataArray[SizeOfArray + N1pomI3];
                    DataArray[I] = Temp + W3;
                    DataArray[SizeOfArray + I] = Temp2 + pomJ;
                    DataArray[N1pomI2] = Temp - W3;
                    DataArray[SizeOfArray + N1pomI2] = Temp2 - pomJ;
                    DataArray[N1pomI] = W2 + ZT;
                    DataArray[SizeOfArray + N1pomI] = YT - XT;
                    DataArray[N1pomI3] = W2 - ZT;
                    DataArray[SizeOfArray + N1pomI3] = YT + XT;
                }
                // The first pass with M = 1 has no later butterflies, so it skips the twiddle work
                // and keeps j16 unchanged.
                if (J != 1)
                {
                    // Apply the twiddle factors for all other blocklengths
                    CoStep = RootOfOne2[j16];
                    SiStep = RootOfOne[j16];
                    Co1 = 1.0;
                    Si1 = 0.0;
                    for (I = 1; I < N2; I++)
                    {
                        Temp = Co1;
                        // Rotates (Co1, Si1) by the step angle with the angle-sum formulas instead
                        // of calling Math. Co2/Si2 and Co3/Si3 are the second and third powers of
                        // that factor.
                        Co1 = Co1 * CoStep - Si1 * SiStep;
                        Si1 = Temp * SiStep + Si1 * CoStep;
                        Co2 = Co1 * Co1 - Si1 * Si1;
                        Si2 = 2.0 * Co1 * Si1;
                        Co3 = Co2 * Co1 - Si2 * Si1;
                        Si3 = Co2 * Si1 + Si2 * Co1;
                        for (K = I; K < SizeOfArray; K += N4)
                        {
                            N1pomI = K + N2;
                            N1pomI2 = K + N3;
                            N1pomI3 = K + N1;
                            Temp = DataArray[K];
                            Temp2 = DataArray[SizeOfArray + K];
                            // With bit-reversed input, the +M slot takes the squared factor and
                            // the +2M slot the plain one.
                            W3 = DataArray[N1pomI] * Co2 - DataArray[SizeOfArray + N1pomI] * Si2;
                            pomJ = DataArray[N1pomI] * Si2 + DataArray[SizeOfArray + N1pomI] * Co2;
                            W2 = DataArray[N1pomI2] * Co1 - DataArray[SizeOfArray + N1pomI2] * Si1;
                            YT = DataArray[N1pomI2] * Si1 + DataArray[SizeOfArray + N1pomI2] * Co1;
                            XT = DataArray[N1pomI3] * Co3 - DataArray[SizeOfArray + N1pomI3] * Si3;
                            ZT = DataArray[N1pomI3] * Si3 + DataArray[SizeOfArray + N1pomI3] * Co3;
                            DataArray[K] = Temp + W2 + W3 + XT;
                            DataArray[N1pomI2] = Temp - W2 + W3 - XT;
                            DataArray[N1pomI] = Temp + YT - W3 - ZT;
                            DataArray[N1pomI3] = Temp - YT - W3 + ZT;
                            DataArray[SizeOfArray + K] = Temp2 + YT + pomJ + ZT;
                            DataArray[SizeOfArray + N1pomI2] = Temp2 - YT + pomJ - ZT;
                            DataArray[SizeOfArray + N1pomI] = Temp2 - W2 - pomJ + XT;
                            DataArray[SizeOfArray + N1pomI3] = Temp2 + W2 - pomJ - XT;
                        }
                    }
                    // Block length quadruples, so the step angle shrinks by four: two places
                    // further down the halving table.
                    j16 = j16 + 2;
                }
                M = M << 2;
            }

            if (Direction == FourierTransformTypes.FFT_Inverse)
            {
                for (I = 0; I < SizeOfArray; I++)
                {
                    DataArray[SizeOfArray + I] = -DataArray[SizeOfArray + I];
                }
            }
            return (true);
        }

        /// <summary>
        /// Converts between the FFT of N/2 packed complex points and the spectrum of N real
        /// samples. Bins j and N/2-j are combined pairwise, using the real-part half at [0, dim2)
        /// and the imaginary-part half at [dim2, dim). Log2Size is log2 of the full real length N.
        /// </summary>
        private bool UnPackArray(double[] DataArray, int Log2Size, FourierTransformTypes Direction)
        {
            bool Status = false;
            int k, j, dim, dim2, dim4;
            double halfsin, cos1, sin1, cos2, sin2;
            double deltacos, costemp, sintemp;
            dim = 1 << Log2Size;
            if (dim > 0)
            {
                Status = true;
                dim2 = dim / 2;
                dim4 = dim2 / 2;
                k = dim2;
                // halfsin and deltacos are the cosine and negated sine of 2pi/N, the angle between
                // neighbouring bins.
                halfsin = Math.Cos(Math.PI / dim2);
                deltacos = -Math.Sin(Math.PI / dim2);
                if (Direction == FourierTransformTypes.FFT_Forward)
                {
                    // For real input, bin 0 is the sum of the packed real and imaginary values at
                    // index 0, and its imaginary slot is set to zero.
                    DataArray[0] = DataArray[0] + DataArray[k];
                    DataArray[k] = 0.0;
                    // Bin N/4 pairs with itself. It becomes twice the conjugate of its packed
                    // value, the same doubled scale the loop gives the other bins.
                    DataArray[dim4] = DataArray[dim4] + DataArray[dim4];
                    DataArray[k + dim4] = -(DataArray[k + dim4] + DataArray[k + dim4]);
                    sintemp = 1.0;
                    costemp = 0.0;
                    j = 1;
                    while (j < dim4)
                    {
                        // The recurrence starts at (1, 0) and rotates by one step each time. After
                        // j steps, sintemp = cos(2pi j/N) and costemp = -sin(2pi j/N).
                        sin2 = halfsin * sintemp - deltacos * costemp;
                        costemp = halfsin * costemp + deltacos * sintemp;
                        sintemp = sin2;
                        // These are sums and differences of bin j and the conjugate of bin N/2-j.
                        // Both output bins are written from these four values.
                        cos2 = DataArray[j] + DataArray[dim2 - j];
                        sin1 = DataArray[k + j] - DataArray[k + dim2 - j];
                        cos1 = DataArray[j] - DataArray[dim2 - j];
                        sin2 = DataArray[k + j] + DataArray[k + dim2 - j];
                        DataArray[j] = cos2 + sintemp * sin2 + costemp * cos1;
                        DataArray[k + j] = sin1 + costemp * sin2 - sintemp * cos1;
                        DataArray[dim2 - j] = cos2 - sintemp * sin2 - costemp * cos1;
                        DataArray[k + dim2 - j] = -sin1 + costemp * sin2 - sintemp * cos1;
                        j++;
                    }
                }
                else
                {
                    // Rebuilds the packed index 0 from the real bin 0 value, and uses the same
                    // pairing with the sign of the sine term flipped.
                    DataArray[k] = DataArray[0] * 2.0;
                    DataArray[0] = DataArray[0] * 2.0;
                    DataArray[dim4] = DataArray[dim4] + DataArray[dim4];
                    DataArray[k + dim4] = -(DataArray[k + dim4] + DataArray[k + dim4]);
                    sintemp = 1.0;
                    costemp = 0.0;
                    j = 1;
                    while (j < dim4)
                    {
                        sin2 = halfsin * sintemp - deltacos * costemp;
                        costemp = halfsin * costemp + deltacos * sintemp;
                        sintemp = sin2;
                        cos2 = DataArray[j] + DataArray[dim2 - j];
                        sin1 = DataArray[k + j] - DataArray[k + dim2 - j];
                        cos1 = DataArray[j] - DataArray[dim2 - j];
                        sin2 = DataArray[k + j] + DataArray[k + dim2 - j];
                        DataArray[j] = cos2 - sintemp * sin2 + costemp * cos1;
                        DataArray[k + j] = sin1 + costemp * sin2 + sintemp * cos1;
                        DataArray[dim2 - j] = cos2 + sintemp * sin2 - costemp * cos1;
                        DataArray[k + dim2 - j] = -sin1 + costemp * sin2 + sintemp * cos1;
                        j++;
                    }
                }
            }
            // False only when 1 << Log2Size is not positive. Callers in DoFFT stop the chain on
            // false.
            return (Status);
        }
        #endregion public method

    }
}
