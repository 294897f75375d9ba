using System;
using System.Globalization;

namespace NorleriaUtilities
{
    /// <summary>
    /// Static helpers for numeric comparison, parity, ordering and the Omnic NaN marker. The
    /// constructor sets no state.
    /// </summary>
    public class BasicMathTools
    {
        /// <summary>
        /// Result of the three-value Compare. SameAsFirst and SameAsSecond mean within a relative
        /// 1E-4, NotBetweenValues means outside the inclusive range, and InvalidValues means an
        /// input is missing.
        /// </summary>
        public enum CompareValues
        {
            NotBetweenValues,
            SameAsFirst,
            SameAsSecond,
            ClosestToFirst,
            ClosestToSecond,
            MidPoint,
            InvalidValues
        }
        public BasicMathTools()
        {
        }
        #region public static methods
        /// <summary>
        /// Unlike IsNaN, this does not recognise the Omnic marker values.
        /// </summary>
        public static bool IsNanOrInfinity(double Value)
        {
            bool result = false;
            if (double.IsNaN(Value) || double.IsInfinity(Value))
            {
                result = true;
            }
            return result;
        }

        // +++ Omnic added methods
        public static DateTime OmnicTimeToDateTime(uint OmnicTime, uint OmnicExTime)
        {
            // This method is used for the time and date values of the data block headers.
            // It is NOT used for the real-time clock values in the histories.

            // Each non-extended time is a multiple of a 32 bit integer, but the
            // Timespan object does not have a constructor that handles numbers this
            // size.  To do this using timespan we cheat
            // a little bit.  Since Windows starts all files at 01/01/1970, there is
            // no reason to not use this as the base time (it really doesn't matter).
            // To make the difference smaller we subtract 2209075200, the number of
            // seconds between 01/01/1900 (the NIC Omnic begin date) and 01/01/1970
            // (from windows.  This makes the calculations smaller and more compatible
            // with the Timespan constructor.  The Omnic Extended Time, multiplied by
            // 10, is used as the milliseconds part of the time.

            OmnicTime -= 2209075200;

            // Now do the actual time calculation.
            DateTime BeginDateTime = new DateTime(1970, 01, 01);

            // Initialize a TimeSpan object.
            TimeSpan MyTimeSpan = new TimeSpan(0, 0, 0, (int)OmnicTime, (int)(OmnicExTime * 10));
            return BeginDateTime + MyTimeSpan;
        }

        // Method to determine if a number is odd.
        public static bool IsOdd(int Value)
        {
            // Integer division truncates toward zero, so halving and doubling drops exactly the
            // low bit. 7 becomes 6 and is odd, and −3 becomes −2 and is odd too.
            if (((Value / 2) * 2) != Value) return (true);
            return (false);
        }
        public static bool IsOdd(UInt32 Value)
        {
            if (((Value / 2) * 2) != Value) return (true);
            return (false);
        }
        public static bool IsOdd(Int16 Value)
        {
            if (((Value / 2) * 2) != Value) return (true);
            return (false);
        }
        public static bool IsOdd(UInt16 Value)
        {
            if (((Value / 2) * 2) != Value) return (true);
            return (false);
        }
        public static bool IsOdd(Int64 Value)
        {
            if (((Value / 2) * 2) != Value) return (true);
            return (false);
        }
        public static bool IsOdd(UInt64 Value)
        {
            if (((Value / 2) * 2) != Value) return (true);
            return (false);
        }

        // Method to support the calculation of the remainder in floating point numbers.
        public static float Remainder(float Value, float Divisor)
        {
            float TempValue = 0.0f;
            int IntPart = 0;

            // The sign follows Value. 7.5 and 2 give 3.75, integer part 3, remainder 0.75 × 2 =
            // 1.5, while −7.5 and 2 give −1.5.
            TempValue = Value / Divisor;
            IntPart = (int)TempValue;
            return ((TempValue - IntPart) * Divisor);
        }

        public static double Remainder(double Value, double Divisor)
        {
            // The C# % operator on doubles also takes the sign of the dividend, so −7 % 3 is −1.
            return (Value % Divisor);
        }

        // Method to order two numbers.
        public static void OrderValues(ref int LowValue, ref int HighValue)
        {
            // Only a strict greater-than swaps, so equal values stay where they are.
            if (LowValue > HighValue)
            {
                int TempValue = 0;
                TempValue = LowValue;
                LowValue = HighValue;
                HighValue = TempValue;
            }
        }
        public static void OrderValues(ref double LowValue, ref double HighValue)
        {
            // A NaN makes the comparison false, so the pair is left as given.
            if (LowValue > HighValue)
            {
                double TempValue = 0.0;
                TempValue = LowValue;
                LowValue = HighValue;
                HighValue = TempValue;
            }
        }
        public static void OrderValues(ref float LowValue, ref float HighValue)
        {
            if (LowValue > HighValue)
            {
                float TempValue = 0.0f;
                TempValue = LowValue;
                LowValue = HighValue;
                HighValue = TempValue;
            }
        }

        // Method to separate a floating point double number into an integer part
        // and a fractional part.
        public static double ModF(double Value, out double IntegerPart)
        {
            // Truncation goes toward zero, so both parts share the sign. −2.75 gives −2 and −0.75.
            IntegerPart = Math.Truncate(Value);
            return Value - IntegerPart;
        }

        // Method to test if a number is NaN (Not a Number).  There are two methods
        // used for the C# built-in NaN numbers, IsNaN and IsInfinity.  Since the
        // nic.dll returns Omnic NaN numbers we must also test
        // for this as well.  For this reason, and because there is a Omnic equivalent
        // for every double (_doubleNaN) and single (_floatNaN) we can add these
        // tests.  I added single precision because nic.dll uses this also.

        private static uint NIC_NaN_C = 0x7fff0000;
        private static uint NIC_NaN_D = 0x7fc00000;
        public static bool IsNaN(double x)
        {
            // The marker is held as an ordinary number (see GetOmnicNaNDouble), so the truncated
            // value is compared with it. Infinities count as missing as well.
            if ((int)x == NIC_NaN_C || Double.IsNaN(x) || Double.IsInfinity(x))
            {
                return (true);
            }
            return (false);
        }

        public static bool IsNaN(float x)
        {
            // The same scheme for single precision, tested against NIC_NaN_D.
            if ((int)x == NIC_NaN_D || Double.IsNaN(x) || Double.IsInfinity(x))
            {
                return (true);
            }
            return (false);
        }

        // Use this to initialize a double (huge) to Omnic NaN value.
        public static double GetOmnicNaNDouble()
        {
            // The marker comes back as a plain double, which IsNaN(double) reports as missing.
            return NIC_NaN_C;
        }

        // Use this to initialize a single to Omnic NaN value.
        public static float GetOmnicNaNSingle()
        {
            return NIC_NaN_D;
        }

        // Use this to initialize an unsigned int to Omnic NaN value.
        public static uint GetOmnicNaNSingleAsUInt()
        {
            // The same marker as GetOmnicNaNSingle, kept as a uint instead of converted to float.
            return NIC_NaN_D;
        }

        // Added an epsilon for comparing two double numbers.  The accuracy is
        // set to the maximum that the double floating point type can hold.

        // Special note:

        // *** USE THIS FUNCTION TO EVALUATE LESS THAN OR GREATER THAN, AS WELL AS EQUALITY. ***

        // This function is part of a whole suite of number comparison and evaluation techniques.
        // First, this function will return true if the numbers are exactly equal.
        // Second, NaN numbers that are the same will be evaluated to be equal.
        // This means you can use this function to evaluate the absence of data.
        // Third, if one number is an NaN type and the other is not, it is returned as unequal.
        // Fourth, if the double precision epsilon test is true the numbers are equal.
        // Fifth, if none of the above is true, return them as unequal.  I have noticed
        // if you do a greater than test, they work just fine with this procedure.

        private static double NIC_DBL_EPSILON = 7.1040000e-015;

        public static bool Compare(double Value1, double Value2)
        {
            bool result = false;
            // Order matters here. Two missing values are equal, and only after that does a single
            // missing value make the pair unequal.
            if (IsNaN(Value1) && IsNaN(Value2)) return (true);

            if (IsNaN(Value1) || IsNaN(Value2)) return (false);

            // Double.Epsilon is the smallest positive subnormal, so the else branch is reached
            // only when both values are zero or within one subnormal step of it.
            if (Math.Abs(Value1) > Double.Epsilon || Math.Abs(Value2) > Double.Epsilon)
            {
                double Ave = Math.Max(Math.Abs(Value1), Math.Abs(Value2));
                // The difference is taken relative to the larger magnitude. 1.0 and 1.0 + 1e-15
                // give 1e-15, under NIC_DBL_EPSILON, so they are equal.
                if ((Math.Abs(Value1 - Value2) / Ave) < NIC_DBL_EPSILON)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            else
            {
                result = true;
            }

            return result;
        }

        // Added for relative tolerance tests.
        public static bool Compare(double Value1, double Value2, double RelativeDiff)
        {
            bool result = false;
            if (IsNaN(Value1) && IsNaN(Value2)) return (true);

            if (IsNaN(Value1) || IsNaN(Value2)) return (false);

            if (Math.Abs(Value1) > Double.Epsilon || Math.Abs(Value2) > Double.Epsilon)
            {
                double Ave = Math.Max(Math.Abs(Value1), Math.Abs(Value2));
                // RelativeDiff is a fraction of the larger magnitude. 100 and 101 with 0.01 give
                // 1/101 ≈ 0.0099, so they are equal; the bound itself is exclusive.
                if ((Math.Abs(Value1 - Value2) / Ave) < (RelativeDiff))
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            else
            {
                result = true;
            }

            return result;
        }

        // Added for absolute tolerance tests.
        public static bool CompareAbsoluteDiff(double Value1, double Value2, double AbsoluteDiff)
        {
            bool result = false;
            if (IsNaN(Value1) && IsNaN(Value2)) return (true);

            if (IsNaN(Value1) || IsNaN(Value2)) return (false);

            if (Math.Abs(Value1) > Double.Epsilon || Math.Abs(Value2) > Double.Epsilon)
            {
                double Ave = Math.Max(Math.Abs(Value1), Math.Abs(Value2));
                // This is a strict bound on the plain difference, so 1 and 1.5 with 0.5 are
                // unequal.
                if ((Math.Abs(Value1 - Value2)) < (AbsoluteDiff))
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            else
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// RelativeDistanceFromFirst is |Value − First| / |Second − First| inside the range and 0
        /// otherwise. First 10, Second 20 and Value 12.5 give ClosestToFirst and 0.25.
        /// </summary>
        public static CompareValues Compare(double Value, double FirstValue, double SecondValue, out double RelativeDistanceFromFirst)
        {
            RelativeDistanceFromFirst = 0;

            // First do a check for validity.
            if (IsNaN(Value) == true || IsNaN(FirstValue) == true || IsNaN(SecondValue) == true)
            {
                return CompareValues.InvalidValues;
            }

            // Now evaluate the three numbers, using the RelativeDiff value.
            if (Compare(Value, FirstValue, 1E-4) == true)
            {
                // The Value is the same as FirstValue within 0.01 %.
                return CompareValues.SameAsFirst;
            }
            // The FirstValue test runs first, so when both endpoints match Value, SameAsFirst
            // wins.
            if (Compare(Value, SecondValue, 1E-4) == true)
            {
                // The Value is the same as the SecondValue within 0.01%.
                return CompareValues.SameAsSecond;
            }

            CompareValues result = CompareValues.NotBetweenValues;
            // The endpoints may come in either order. Both branches use an inclusive range and
            // mirror each other.
            if (FirstValue > SecondValue)
            {
                if (Value >= SecondValue && Value <= FirstValue)
                {
                    if ((Value - SecondValue) > (FirstValue - Value))
                    {
                        result = CompareValues.ClosestToFirst;
                    }
                    else if ((Value - SecondValue) < (FirstValue - Value))
                    {
                        result = CompareValues.ClosestToSecond;
                    }
                    else
                    {
                        result = CompareValues.MidPoint;
                    }
                    if (Compare(FirstValue, SecondValue) == true)
                    {
                        // We do not want to divide by zero, this number is invalid for our
                        // calculation, so we are going to assign a zero ratio.
                        RelativeDistanceFromFirst = 0;
                    }
                    else
                    {
                        RelativeDistanceFromFirst = Math.Abs((Value - FirstValue) / (SecondValue - FirstValue));
                    }
                }
            }
            else
            {
                if (Value <= SecondValue && Value >= FirstValue)
                {
                    if ((Value - FirstValue) > (SecondValue - Value))
                    {
                        result = CompareValues.ClosestToSecond;
                    }
                    else if ((Value - FirstValue) < (SecondValue - Value))
                    {
                        result = CompareValues.ClosestToFirst;
                    }
                    else
                    {
                        result = CompareValues.MidPoint;
                    }
                    if (Compare(FirstValue, SecondValue) == true)
                    {
                        // We do not want to divide by zero, this number is invalid for our
                        // calculation, so we are going to assign a zero ratio.
                        RelativeDistanceFromFirst = 0;
                    }
                    else
                    {
                        RelativeDistanceFromFirst = Math.Abs((Value - FirstValue) / (SecondValue - FirstValue));
                    }
                }
            }

            return result;
        }

        // Use this to evaluate equality to zero.
        private static double m_MinimumPositiveDouble = 2.2250738585072014e-308;
        /// <summary>
        /// The bound is the smallest normal double, so subnormals count as zero. NaN fails the
        /// comparison and is not zero.
        /// </summary>
        public static bool IsZero(double Value)
        {
            bool result = false;
            if (Math.Abs(Value) <= m_MinimumPositiveDouble)
            {
                result = true;
            }
            return (result);
        }

        // Added for tolerance tests.
        public static bool IsZero(double Value, double RelativeDiff)
        {
            bool result = false;
            // Missing values, including the Omnic marker, are never zero here. RelativeDiff acts
            // as an inclusive absolute bound, so 0.001 with 0.001 is zero.
            if (IsNaN(Value) == true) return (false);

            if (Math.Abs(Value) <= RelativeDiff)
            {
                result = true;
            }
            return (result);
        }

        // Compute the slope and intercept give two points.
        public static void SlopeIntercept(double X1, double Y1, double X2, double Y2, out double Slope, out double Intercept)
        {
            // Equal X values keep the defaults of slope 1 and intercept 0 instead of dividing by
            // zero. (1, 3) and (3, 7) give slope 2 and intercept 1.
            Slope = 1.0;
            Intercept = 0.0;
            if (X1 != X2)
            {
                Slope = (Y1 - Y2) / (X1 - X2);
                Intercept = Y1 - Slope * X1;
            }
        }

        // Method to test if expression is numeric.
        public static bool IsNumeric(object Expression)
        {
            double numValue;

            // Convert.ToString gives an empty string for null, which fails to parse. Parsing uses
            // the invariant culture, so '.' is the decimal separator.
            return Double.TryParse(Convert.ToString(Expression), NumberStyles.Any,
                               NumberFormatInfo.InvariantInfo, out numValue);
        }

        #endregion
    }
}
