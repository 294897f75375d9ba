/*
 * Builds a synthetic absorbance spectrum, then runs baseline correction, smoothing and peak
 * finding on it in that order, and prints each peak's position and height, or stops with a message
 * if any step reports failure.
 */
using System;
using System.Collections.Generic;
using BasicMathOperations;

namespace BasicMathOperationsExample
{
    public class Program
    {
        public static void Main()
        {
            // A synthetic absorbance spectrum: a sloping baseline under three bands.
            int NumPoints = 301;
            double[] Wavenumbers = new double[NumPoints];
            double[] Absorbance = new double[NumPoints];
            for (int i = 0; i < NumPoints; i++)
            {
                // Points are 2 cm-1 apart, so the 301 points span 1000 to 1600.
                Wavenumbers[i] = 1000 + 2 * i;
                Absorbance[i] = 0.1 + 0.0002 * (Wavenumbers[i] - 1000)
                              + 0.8 * Math.Exp(-Math.Pow((Wavenumbers[i] - 1150.6) / 12, 2))
                              + 0.5 * Math.Exp(-Math.Pow((Wavenumbers[i] - 1380.3) / 18, 2))
                              + 0.3 * Math.Exp(-Math.Pow((Wavenumbers[i] - 1500.8) / 10, 2));
            }

            // The || chain short-circuits, so each step runs only after the previous one returned
            // true.
            if (!BasicArrayMath.AutoBaselineCorrect(ref Wavenumbers, ref Absorbance, 0, NumPoints - 1, 2, 1, 20)
                || !BasicArrayMath.Smooth(Absorbance, 5)
                || !PeakLocation.FindPeaks(Absorbance, 0, NumPoints - 1, 0.05, 0.02, true, out List<PeakData> Peaks))
            {
                Console.WriteLine("The spectrum could not be processed.");
                return;
            }

            Console.WriteLine("Peaks found: " + Peaks.Count);
            foreach (PeakData Peak in Peaks)
            {
                // Turns the peak's fractional index into a wavenumber using the 2 cm-1 spacing;
                // with a first wavenumber of 1000, an index of 75.3 gives 1000 + 150.6 = 1150.6.
                double Location = Wavenumbers[0] + 2 * Peak.PeakLocation;
                Console.WriteLine($"  {Location,8:F1} cm-1   height {Peak.PeakHeight:F3}");
            }
        }
    }
}
