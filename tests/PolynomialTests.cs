using System;
using NorleriaUtilities;
using Xunit;
using static BasicMathOperations.Tests.Assertions;

namespace BasicMathOperations.Tests
{
    public class PolynomialTests
    {
        [Fact]
        public void PolynomialCurvesAndBaselineCorrection()
        {
            // a cubic baseline under two Gaussian bands
            int N = 201;
            double[] Xs = new double[N];
            double[] Ys = new double[N];
            double[] Bands = new double[N];
            for (int i = 0; i < N; i++)
            {
                Xs[i] = 1000 + 5 * i;
                double T = (Xs[i] - 1500) / 500.0;
                Bands[i] = Math.Exp(-Math.Pow((Xs[i] - 1300) / 20, 2)) + 0.6 * Math.Exp(-Math.Pow((Xs[i] - 1700) / 30, 2));
                Ys[i] = 0.5 + 0.2 * T - 0.3 * T * T + 0.1 * T * T * T + Bands[i];
            }
            Assert.True(BasicArrayMath.AutoBaselineCorrect(ref Xs, ref Ys, 0, N - 1, 5, 3, 20));
            Near(Bands, Ys, 1e-6);
        }
    }
}
