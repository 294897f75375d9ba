using System;
using System.Linq;
using NorleriaUtilities;

namespace BasicMathOperations
{
    /// <summary>
    /// This class provides methods to convert a single data value from one data format
    /// to another.
    /// </summary>
    public class ValueConversions
    {
        /// <summary>
        /// Inputs above this absorbance map to Min_Transmittance rather than being put through the
        /// exponential.
        /// </summary>
        static double Max_Absorbance = 6.0;
        static double Min_Transmittance = 0.0001;

        /// <summary>
        /// This method converts a single value from absorbance to transmittance.
        /// </summary>
        /// <param name="Value">The value to convert.</param>
        /// <returns>The double value of the conversion.</returns>
        public static double FromAbsorbanceToTransmittance(double Value)
        {
            // The returned value
            double Result = double.NaN;

            // NaN, infinity and the Omnic NaN marker all return NaN.
            if (BasicMathTools.IsNaN(Value) == false)
            {
                // Absorbance above 6 or below −12 (twice Max_Absorbance, negated) returns
                // Min_Transmittance as it stands, without evaluating the exponential.
                if (Value > Max_Absorbance)
                {
                    Result = Min_Transmittance;
                }
                else if (Value < (-2.0 * Max_Absorbance))
                {
                    Result = Min_Transmittance;
                }
                else
                {
                    // T% = 100 × 10^(−A), written as exp(−A·ln 10). A = 1 gives 10, A = 0 gives
                    // 100 and A = −1 gives 1000.
                    Result = Value * (-Math.Log(10.0));

                    Result = 100.0 * Math.Exp(Result);
                }
            }
            return Result;
        }

        /// <summary>
        /// This method converts a single value from transmittance to absorbance.
        /// </summary>
        /// <param name="Value">The value to convert.</param>
        /// <returns>The double value of the conversion.</returns>
        public static double FromTransmittanceToAbsorbance(double Value)
        {
            // The returned value
            double Result = double.NaN;

            if (BasicMathTools.IsNaN(Value) == false)
            {
                // Zero and negative transmittance fall here too, so the logarithm below never sees
                // a non-positive argument.
                if (Value < Min_Transmittance)
                {
                    Result = Max_Absorbance;
                }
                else
                {
                    // A = −log10(T/100). T = 10 gives 1, T = 100 gives 0 and T = 200 gives about
                    // −0.301.
                    Result = Math.Log(Value / 100.0) / -Math.Log(10.0);
                }
            }
            return Result;
        }

        /// <summary>
        /// This method converts a single value from PAS to transmittance.
        /// </summary>
        /// <param name="Value">The value to convert.</param>
        /// <returns>The double value of the conversion.</returns>
        /// <remarks>We do not know the conversion yet.</remarks>
        public static double FromPASToTransmittance(double Value)
        {
            return double.NaN;
        }

        /// <summary>
        /// This method converts a single value from transmittance to PAS.
        /// </summary>
        /// <param name="Value">The value to convert.</param>
        /// <returns>The double value of the conversion.</returns>
        /// <remarks>We do not know the conversion yet.</remarks>
        public static double FromTransmittanceToPAS(double Value)
        {
            return double.NaN;
        }

        /// <summary>
        /// This method converts a single value from KM to transmittance.
        /// </summary>
        /// <param name="Value">The value to convert.</param>
        /// <returns>The double value of the conversion.</returns>
        public static double FromKubelkaMunkToTransmittance(double Value)
        {
            // The returned value
            double Result = double.NaN;

            if (BasicMathTools.IsNaN(Value) == false)
            {
                // The sign of the KM value selects which root of the quadratic
                // equation is used
                if (Value > 0.0)
                {
                    // Root for a positive KM value
                    double a = Value + 1.0;

                    // This inverts KM = (1 − T)² / (2T) for T below 1. KM = 0.5 gives a = 1.5 and
                    // T = 1.5 − √1.25 ≈ 0.382, about 38.2 %.
                    double b = Math.Sqrt(a * a - 1.0);

                    Result = a - b;
                }
                else
                {
                    // Root for a zero or negative KM value
                    double a = Value - 1.0;

                    // The other root gives T of 1 or more. KM = 0 gives exactly 100 %, and KM =
                    // −0.5 gives 261.8 %, which FromTransmittanceToKubelkaMunk maps back to −0.5.
                    double b = Math.Sqrt(a * a - 1.0);

                    Result = b - a;
                }

                // Percent it
                Result *= 100.0;
            }
            // return the result
            return Result;
        }

        /// <summary>
        /// Min_T_FOR_KM is a fraction, compared after dividing by 100, so the cut-off is 0.01 %.
        /// </summary>
        static double Min_T_FOR_KM = 0.0001;
        static double Max_KM = 5000.0;

        /// <summary>
        /// This method converts a single value from transmittance to KM.
        /// </summary>
        /// <param name="Value">The value to convert.</param>
        /// <returns>The double value of the conversion.</returns>
        public static double FromTransmittanceToKubelkaMunk(double Value)
        {
            // The returned value
            double Result = double.NaN;

            if (BasicMathTools.IsNaN(Value) == false)
            {
                // Determine if we are T less than 0.0001; in which case we cannot
                // or will not convert it correctly.
                double tValue = Value / 100.0;
                // Zero and negative values land here as well, which keeps the division by 2T away
                // from zero.
                if (tValue < Min_T_FOR_KM)
                    Result = Max_KM; // convert to a very high KM value
                else
                    Result =
                        ((1.0 - tValue) * (1.0 - tValue)) / (2.0 * tValue);

                // The sign flip mirrors the KM ≤ 0 branch of the inverse. 200 % gives (1 − 2)² / 4
                // = 0.25, returned as −0.25.
                if (tValue > 1.0)
                {
                    // Transmittance above 100 percent gives a negative KM value
                    Result *= -1.0;
                }
            }
            return Result;
        }
    }
}
