/*
 * Shared tolerance checks for the test classes, imported with using static so facts can call Near
 * directly. Both overloads first require matching shapes, then test every element's absolute
 * difference against Tolerance and name the failing index in the message.
 */
using Xunit;

namespace BasicMathOperations.Tests
{
    internal static class Assertions
    {
        public static void Near(double[] Expected, double[] Actual, double Tolerance)
        {
            Assert.NotNull(Actual);
            // Lengths are compared first so the loop cannot index past the shorter array.
            Assert.Equal(Expected.Length, Actual.Length);
            for (int i = 0; i < Expected.Length; i++)
            {
                Assert.True(System.Math.Abs(Expected[i] - Actual[i]) <= Tolerance,
                    $"index {i}: expected {Expected[i]}, actual {Actual[i]}");
            }
        }

        public static void Near(double[,] Expected, double[,] Actual, double Tolerance)
        {
            Assert.NotNull(Actual);
            Assert.Equal(Expected.GetLength(0), Actual.GetLength(0));
            Assert.Equal(Expected.GetLength(1), Actual.GetLength(1));
            for (int r = 0; r < Expected.GetLength(0); r++)
            {
                for (int c = 0; c < Expected.GetLength(1); c++)
                {
                    Assert.True(System.Math.Abs(Expected[r, c] - Actual[r, c]) <= Tolerance,
                        $"[{r},{c}]: expected {Expected[r, c]}, actual {Actual[r, c]}");
                }
            }
        }
    }
}
