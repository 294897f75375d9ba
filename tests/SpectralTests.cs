/*
 * Tests the spectroscopy routines: real and complex FFTs with rotation about a centre index,
 * apodization windows, phase calculation and correction, correlation coefficients and peak
 * location. Wave builds every synthetic signal from cosines, Gaussians and lines, so the expected
 * bins, weights and peak positions can be worked out by hand. The phase tests chain the pieces: a
 * phase is computed from an interferogram, the same points are rotated and transformed, and the
 * corrected spectrum is compared with the magnitude spectrum. Floating results go through Near
 * with explicit tolerances.
 */
using System;
using System.Collections.Generic;
using Xunit;
using static BasicMathOperations.Tests.Assertions;

namespace BasicMathOperations.Tests
{
    public class SpectralTests
    {
        /// <summary>
        /// Fills N samples from a function of the index.
        /// </summary>
        private static double[] Wave(int N, Func<int, double> Value)
        {
            double[] Data = new double[N];
            for (int i = 0; i < N; i++)
            {
                Data[i] = Value(i);
            }
            return Data;
        }

        [Fact]
        public void FourierTransform()
        {
            FourierTransform Fourier = new FourierTransform();

            // real transform: real parts in the first half, imaginary in the second
            double[] Signal = Wave(16, i => Math.Cos(2 * Math.PI * 3 * i / 16) + Math.Sin(2 * Math.PI * 5 * i / 16));
            double[] Spectrum = (double[])Signal.Clone();
            Assert.True(Fourier.DoFFT(Spectrum, FourierTransformTypes.FFT_Real, FourierTransformTypes.FFT_Forward));
            // A 16-point real cosine at bin 3 shows up as N = 16 in the real half. The sine at bin
            // 5 shows up as -16 in the imaginary half, which starts at N/2 = 8.
            double[] Expected = new double[16];
            Expected[3] = 16;
            Expected[8 + 5] = -16;
            Near(Expected, Spectrum, 1e-12);

            // complex transform: real array then imaginary array, as numpy's fft gives
            double[] Complex = new double[32];
            // Only the 16 real values are set, and the imaginary half stays zero. A real cosine
            // splits as 8 at bin 3 and 8 at its mirror bin 16 - 3 = 13.
            Array.Copy(Wave(16, i => Math.Cos(2 * Math.PI * 3 * i / 16)), Complex, 16);
            Assert.True(Fourier.DoFFT(Complex, FourierTransformTypes.FFT_Complex, FourierTransformTypes.FFT_Forward));
            Expected = new double[32];
            Expected[3] = 8;
            Expected[13] = 8;
            Near(Expected, Complex, 1e-12);

            // the ZPD at index 8 is rotated to the start: a symmetric cosine gives a real band
            double[] Interferogram = Wave(16, i => Math.Cos(2 * Math.PI * 3 * (i - 8) / 16));
            Assert.True(Fourier.RotateAndFourierTransformArray(Interferogram, 4, 8, out double[] Result));
            Expected = new double[16];
            Expected[3] = 16;
            Near(Expected, Result, 1e-12);

            double[] Rotated = { 0, 1, 2, 3, 4, 5 };
            // Rotates in place left by 2, so the first two values move to the end.
            Assert.True(Fourier.DoRotate(Rotated, 2));
            Assert.Equal(new double[] { 2, 3, 4, 5, 0, 1 }, Rotated);

            // An 8-point real array and a 24-point complex array are both refused.
            Assert.False(Fourier.DoFFT(new double[8], FourierTransformTypes.FFT_Real, FourierTransformTypes.FFT_Forward));
            Assert.False(Fourier.DoFFT(new double[24], FourierTransformTypes.FFT_Complex, FourierTransformTypes.FFT_Forward));
        }

        [Fact]
        public void FourierTransform_ForwardThenInverse()
        {
            FourierTransform Fourier = new FourierTransform();
            // The components sit at bins 0, 2, 7 and 11 of 32, none at the Nyquist bin 16, so
            // losing that point does not spoil the round trip.
            double[] Signal = Wave(32, i => 0.7 + Math.Cos(Math.PI * i / 8) + 0.5 * Math.Sin(Math.PI * 7 * i / 16) + 0.2 * Math.Cos(Math.PI * 11 * i / 16 + 0.3));

            // unnormalised: the real pair returns 2N times the data (the Nyquist point is not kept), the complex pair N times
            double[] Real = (double[])Signal.Clone();
            Assert.True(Fourier.DoFFT(Real, FourierTransformTypes.FFT_Real, FourierTransformTypes.FFT_Forward));
            Assert.True(Fourier.DoFFT(Real, FourierTransformTypes.FFT_Real, FourierTransformTypes.FFT_Inverse));
            Near(Wave(32, i => 64 * Signal[i]), Real, 1e-10);

            // In complex mode the 32 values are read as 16 real and 16 imaginary parts, so the
            // scale factor is 16.
            double[] Complex = (double[])Signal.Clone();
            Assert.True(Fourier.DoFFT(Complex, FourierTransformTypes.FFT_Complex, FourierTransformTypes.FFT_Forward));
            Assert.True(Fourier.DoFFT(Complex, FourierTransformTypes.FFT_Complex, FourierTransformTypes.FFT_Inverse));
            Near(Wave(32, i => 16 * Signal[i]), Complex, 1e-10);
        }

        [Fact]
        public void Apodization()
        {
            Apodize Apodizer = new Apodize();
            // Weight expected at index 0 with the centre at 8 of 16 points. Blackman_Harris is its
            // four terms with alternating signs.
            var WeightAtStart = new Dictionary<ApodizationTypes, double>
            {
                { ApodizationTypes.Boxcar, 1 },
                { ApodizationTypes.Triangular, 0 },
                { ApodizationTypes.HappGenzel, 0.08 },
                { ApodizationTypes.Cosine, 0 },
                { ApodizationTypes.Blackman_Harris, 0.35875 - 0.48829 + 0.14128 - 0.01168 },
                { ApodizationTypes.Norton_Beer_Weak, 0.384093 },
                { ApodizationTypes.Norton_Beer_Medium, 0.152442 },
                { ApodizationTypes.Norton_Beer_Strong, 0.045335 },
            };
            foreach (var Pair in WeightAtStart)
            {
                double[] Ones = Wave(16, i => 1);
                // Each window leaves the centre at 1 and is symmetric about it, so indices 7 and 9
                // match.
                Assert.True(Apodizer.ApodizeArray(Ones, Pair.Key, false, 8));
                Assert.Equal(1, Ones[8], 12);
                Assert.Equal(Pair.Value, Ones[0], 6);
                Assert.Equal(Ones[7], Ones[9], 12);
            }

            Assert.False(Apodizer.ApodizeArray(null, ApodizationTypes.Boxcar, false, 8));
        }

        [Fact]
        public void Apodization_AsymmetricDataIsRampedAndZerosAreSkipped()
        {
            Apodize Apodizer = new Apodize();
            double[] Single = Wave(16, i => 1);
            Assert.True(Apodizer.ApodizeArray(Single, ApodizationTypes.Boxcar, false, 4));
            // Centre 4 of 16: the weight climbs 0.25 per point from 0 at index 0 to 2 at twice the
            // centre index, 8, and then stays at 2.
            Near(new double[] { 0, 0.25, 0.5, 0.75, 1, 1.25, 1.5, 1.75, 2, 2, 2, 2, 2, 2, 2, 2 }, Single, 1e-12);

            // the peak may not lie right of the centre
            Assert.False(Apodizer.ApodizeArray(Wave(16, i => 1), ApodizationTypes.Boxcar, false, 10));

            // leading and trailing zeros are not part of the data
            double[] Padded = { 0, 0, 1, 1, 1, 1, 1, 1, 1, 1, 0, 0 };
            // The data spans indices 2 to 9 with the centre at 6. The triangle reaches 0 four
            // points away, at indices 2 and 10, so the weight drops 0.25 per point.
            Assert.True(Apodizer.ApodizeArray(Padded, ApodizationTypes.Triangular, false, 6));
            Near(new double[] { 0, 0, 0, 0.25, 0.5, 0.75, 1, 0.75, 0.5, 0.25, 0, 0 }, Padded, 1e-12);

            // a single-sided interferogram with its centreburst at the start is doubled and weighted
            double[] FromStart = Wave(4, i => 1);
            Assert.True(Apodizer.ApodizeArray(FromStart, ApodizationTypes.Triangular, false, 0));
            // Centre 0 of 4 points: the triangular weights 1, 0.75, 0.5 and 0.25, each doubled.
            Near(new double[] { 2, 1.5, 1, 0.5 }, FromStart, 1e-12);
            FromStart = Wave(4, i => 1);
            Assert.True(Apodizer.ApodizeArray(FromStart, ApodizationTypes.Norton_Beer_Weak, false, 0));
            double U = 1 - 9 / 16.0;
            // At index 3, Norton_Beer_Weak uses u = 1 - (3/4)² in a quadratic with the three shown
            // coefficients, again doubled.
            Assert.Equal(2 * (0.384093 - 0.087577 * U + 0.703484 * U * U), FromStart[3], 12);
        }

        // an interferogram one point right of the stated ZPD: its phase is -2 pi k / 16
        private static readonly double[] Shifted = Wave(64, i => Math.Exp(-Math.Pow((i - 33) / 2.0, 2)));

        private static bool PhaseOf(PhaseCorrectionTypes Type, int PhaseLength, out double[] Phase)
        {
            // Centre 32, a boxcar window and PhaseLength points. The matching spectrum below takes
            // the 16 points 24 to 39.
            return new PhaseCalculate().PhaseCalculateArray(Shifted, out Phase, PhaseLength, 4, ApodizationTypes.Boxcar, Type, 32);
        }

        [Fact]
        public void PhaseCalculationAndCorrection()
        {
            Assert.True(PhaseOf(PhaseCorrectionTypes.Phase_Mertz, 16, out double[] Phase));
            // Over the 8 bins of a 16-point transform the phase is linear, -2πk/16, the mark of a
            // one-point shift.
            Near(Wave(8, k => -2 * Math.PI * k / 16), Phase, 2e-3);

            // the same 16 points transformed and corrected with that phase give the magnitude
            double[] Centre = new double[16];
            // Shifted[24..39] puts index 32 at position 8, the centre given to the rotation.
            Array.Copy(Shifted, 24, Centre, 0, 16);
            Assert.True(new FourierTransform().RotateAndFourierTransformArray(Centre, 4, 8, out double[] Spectrum));
            PhaseCorrect Corrector = new PhaseCorrect();
            Assert.True(Corrector.PhaseCorrectArray((double[])Spectrum.Clone(), Phase, PhaseCorrectionTypes.Phase_Mertz, out double[] Corrected));
            Assert.True(Corrector.PhaseCorrectArray(Spectrum, null, PhaseCorrectionTypes.Phase_Power, out double[] Magnitude));
            Near(Magnitude, Corrected, 1e-9);
            // Bin 1 must be well above zero, so the match is not between two near-zero arrays.
            Assert.True(Magnitude[1] > 1);

            // Power correction needs no phase, so the phase array comes back null. A PhaseLength
            // of 32 is refused.
            Assert.True(PhaseOf(PhaseCorrectionTypes.Phase_Power, 16, out Phase));
            Assert.Null(Phase);
            Assert.False(PhaseOf(PhaseCorrectionTypes.Phase_Mertz, 32, out Phase));
        }

        [Fact]
        public void Phase_EachCorrectionType()
        {
            // de Haseth folds the phase into (-pi/2, pi/2)
            Assert.True(PhaseOf(PhaseCorrectionTypes.Phase_Mertz, 16, out double[] Mertz));
            Assert.True(PhaseOf(PhaseCorrectionTypes.Phase_DeHaseth, 16, out double[] DeHaseth));
            for (int k = 0; k < 8; k++)
            {
                // Mertz phases below -π/2 move up by π, and the rest are already in range.
                double Folded = Mertz[k] < -Math.PI / 2 ? Mertz[k] + Math.PI : Mertz[k];
                Assert.Equal(Folded, DeHaseth[k], 9);
            }

            // a constant phase of 0.7 on amplitudes 1..4
            double[] Amplitude = { 1, 2, 3, 4 };
            // Four real parts then four imaginary parts: each amplitude times cos 0.7 and sin 0.7.
            double[] Spectrum = new double[8];
            for (int k = 0; k < 4; k++)
            {
                Spectrum[k] = Amplitude[k] * Math.Cos(0.7);
                Spectrum[4 + k] = Amplitude[k] * Math.Sin(0.7);
            }
            PhaseCorrect Corrector = new PhaseCorrect();
            // Power correction takes the modulus. Phase_DeHaseth with two phase points of 0.7
            // rotates the same constant phase back out.
            Assert.True(Corrector.PhaseCorrectArray((double[])Spectrum.Clone(), null, PhaseCorrectionTypes.Phase_Power, out double[] Result));
            Near(Amplitude, Result, 1e-12);
            Assert.True(Corrector.PhaseCorrectArray((double[])Spectrum.Clone(), new double[] { 0.7, 0.7 }, PhaseCorrectionTypes.Phase_DeHaseth, out Result));
            Near(Amplitude, Result, 1e-12);

            // the phase is interpolated between its points the short way round +-pi
            double[] Angles = { 3.0, 3.0 + (2 * Math.PI - 6.0) / 2, -3.0, -3.0 };
            for (int k = 0; k < 4; k++)
            {
                Spectrum[k] = Math.Cos(Angles[k]);
                Spectrum[4 + k] = Math.Sin(Angles[k]);
            }
            // 3 and -3 are 6 apart directly but only 2π - 6 ≈ 0.28 apart across ±π. The short way
            // gives π at bin 1, matching Angles, so every corrected value is 1.
            Assert.True(Corrector.PhaseCorrectArray(Spectrum, new double[] { 3.0, -3.0 }, PhaseCorrectionTypes.Phase_Mertz, out Result));
            Near(new double[] { 1, 1, 1, 1 }, Result, 1e-12);
        }

        [Fact]
        public void Correlation()
        {
            float[] X = { 1, 2, 3, 4, 5 };
            // Y = 2X + 1 exactly.
            float[] Y = { 3, 5, 7, 9, 11 };
            Assert.True(BasicMathOperations.Correlation.CorrelationCoeff(Y, X, true, true, out float Coefficient));
            Assert.Equal(1, Coefficient, 5);
            Assert.True(BasicMathOperations.Correlation.CorrelationCoeff(Y, X, false, false, out Coefficient));
            // The expected value with both bools false is (Σxy)²/(Σx²·Σy²) = 125²/(55·285) =
            // 15625/15675.
            Assert.Equal(15625f / 15675f, Coefficient, 5);
            Assert.True(BasicMathOperations.Correlation.CorrelationCoeff(Y, X, true, false, false, out Coefficient));
            Assert.Equal(1, Coefficient, 5);

            float[] Longer = { 9, 9, 3, 5, 7, 9, 11 };
            // 2 and 5 select the five values from index 2, {3,5,7,9,11}, which again lie on 2X +
            // 1.
            Assert.True(BasicMathOperations.Correlation.CorrelationCoeff(Longer, 2, 5, X, true, true, out Coefficient));
            Assert.Equal(1, Coefficient, 5);
            Assert.True(BasicMathOperations.Correlation.CorrelationCoeff(Longer, 2, 5, X, true, false, false, out Coefficient));
            Assert.Equal(1, Coefficient, 5);

            // Seven points against five without a range fail, and so does a null array.
            Assert.False(BasicMathOperations.Correlation.CorrelationCoeff(Longer, X, true, true, out Coefficient));
            Assert.False(BasicMathOperations.Correlation.CorrelationCoeff(null, 0, 5, X, false, true, true, out Coefficient));
        }

        [Fact]
        public void Correlation_NaNPointsAreSkipped()
        {
            float[] X = { 1, 2, float.NaN, 4, 5 };
            float[] Y = { 3, 5, 100, 9, 11 };
            // The NaN drops that whole pair, including Y's 100, so the remaining points form an
            // exact line.
            Assert.True(BasicMathOperations.Correlation.CorrelationCoeff(Y, X, true, true, out float Coefficient));
            Assert.Equal(1, Coefficient, 5);
            // Dropping the only point leaves nothing to correlate.
            Assert.False(BasicMathOperations.Correlation.CorrelationCoeff(new float[] { float.NaN }, new float[] { 1 }, true, true, out Coefficient));
        }

        // the real location is the data point, the other the interpolated vertex
        private static void AssertPeak(double[] Data, int Index, double Location, double Height, PeakData Peak)
        {
            Assert.Equal(Index, Peak.RealPeakLocation);
            Assert.Equal(Data[Index], Peak.RealPeakHeight);
            // The interpolated location is checked to 1 decimal place and the height to 2.
            Assert.Equal(Location, Peak.PeakLocation, 1);
            Assert.Equal(Height, Peak.PeakHeight, 2);
        }

        [Fact]
        public void PeakFinding()
        {
            // A 0.2 offset with Gaussians of height 1 at 20.3 and 0.05 at 45, so the peaks reach
            // 1.2 and 0.25.
            double[] Data = Wave(60, i => 0.2 + Math.Exp(-Math.Pow((i - 20.3) / 3, 2)) + 0.05 * Math.Exp(-Math.Pow((i - 45.0) / 3, 2)));
            // The threshold 0.5 keeps only the large peak: its data index is 20 and the
            // interpolated vertex is 20.3.
            Assert.True(PeakLocation.FindPeaks(Data, 0, 59, 0.5, 0.02, true, out List<PeakData> Peaks));
            PeakData Peak = Assert.Single(Peaks);
            AssertPeak(Data, 20, 20.3, 1.2, Peak);

            // A reversed range still works, 0.1 admits the smaller peak, and the peaks come back
            // in index order.
            Assert.True(PeakLocation.FindPeaks(Data, 59, 0, 0.1, 0.02, true, out Peaks));
            Assert.Equal(new double[] { 20, 45 }, Peaks.ConvertAll(p => p.RealPeakLocation));

            Assert.True(PeakLocation.FindPeak(Data, 0, true, 0.02, 40, out int PeakLoc, out int PeakStart, out int PeakEnd, out double PeakHeight));
            Assert.Equal(20, PeakLoc);
            Assert.Equal(Data[20], PeakHeight);
            Assert.True(PeakStart <= 20 && PeakEnd >= 20);

            double Location = 0;
            double Height = 0;
            // Three points around index 20 give the same vertex as FindPeaks. At index 0 there is
            // no left neighbour, so the call fails and sets the data point's index and value.
            Assert.True(PeakLocation.InterpolatePeak(Data, 20, true, 3, ref Location, ref Height));
            Assert.Equal(Peak.PeakLocation, Location);
            Assert.False(PeakLocation.InterpolatePeak(Data, 0, true, 3, ref Location, ref Height));
            Assert.Equal((0.0, Data[0]), (Location, Height));
            // The parabola through (0,0), (1,1), (2,0.5) has its offset 0.5·(0 - 0.5)/(0 - 2 +
            // 0.5) = 1/6 and its height 1 + 0.25·0.5·(1/6) = 49/48.
            Assert.True(PeakLocation.InterpolatePeak(new double[] { 0, 1, 0.5 }, 1, true, 3, ref Location, ref Height));
            Assert.Equal(7 / 6.0, Location, 12);
            Assert.Equal(49 / 48.0, Height, 12);

            // A one-index range and an end past 59 both fail, and Peaks is then empty, not null.
            Assert.False(PeakLocation.FindPeaks(Data, 5, 5, 0.1, 0.02, true, out Peaks));
            Assert.False(PeakLocation.FindPeaks(Data, 0, 60, 0.1, 0.02, true, out Peaks));
            Assert.Empty(Peaks);
        }

        [Fact]
        public void PeakFinding_DipsKeepTheirDataValues()
        {
            // A dip of 0.6 from a level of 1, centred at 40.2, so the lowest value is near 0.4.
            double[] Data = Wave(60, i => 1 - 0.6 * Math.Exp(-Math.Pow((i - 40.2) / 3, 2)));
            Assert.True(PeakLocation.FindPeaks(Data, 0, 59, 0.5, 0.02, false, out List<PeakData> Dips));
            AssertPeak(Data, 40, 40.2, 0.4, Assert.Single(Dips));

            // a dip counts when its data value is below the threshold
            Assert.True(PeakLocation.FindPeaks(Data, 0, 59, 0.3, 0.02, false, out Dips));
            Assert.Empty(Dips);
            // Searching the same data for peaks finds none.
            Assert.True(PeakLocation.FindPeaks(Data, 0, 59, 0.5, 0.02, true, out Dips));
            Assert.Empty(Dips);
        }
    }
}
