using System;

namespace BasicMathOperations
{
    /// <summary>
    /// This class performs math functions that are not contained in the .net framework.
    /// These are specifically designed to support FTIR data processing.
    /// </summary>
    public class Correlation
    {
        // Compute the coefficient of correlation between two vectors.  Normally,
        // the dependent vector is the y-axis and the independent vector is the x-axis.
        public static bool CorrelationCoeff(float[] DependentVector, float[] IndependentVector, bool CenterDependent,
                                            bool CenterIndependent, out float Coefficient)
        {
            // The whole dependent array is used, so its length must equal the independent array's
            // length or the call returns false.
            int DependentVectorBaseIndex = 0;
            int NumDataPoints = DependentVector.Length;
            bool DerivativeCorrect = false;
            return (CorrelationCoeff(DependentVector, DependentVectorBaseIndex, NumDataPoints, IndependentVector, DerivativeCorrect,
                                 CenterDependent, CenterIndependent, out Coefficient));
        }
        public static bool CorrelationCoeff(float[] DependentVector, float[] IndependentVector, bool DerivativeCorrect, bool CenterDependent,
                                            bool CenterIndependent, out float Coefficient)
        {
            int DependentVectorBaseIndex = 0;
            int NumDataPoints = DependentVector.Length;
            return (CorrelationCoeff(DependentVector, DependentVectorBaseIndex, NumDataPoints, IndependentVector, DerivativeCorrect,
                                 CenterDependent, CenterIndependent, out Coefficient));
        }

        // Compute the coefficient of correlation between two vectors.  Normally,
        // the dependent vector is the y-axis and the independent vector is the x-axis.
        // You may specify the index and number of points used in the vector.
        public static bool CorrelationCoeff(float[] DependentVector, int DependentVectorBaseIndex, int NumDataPoints, float[] IndependentVector,
                                        bool CenterDependent, bool CenterIndependent, out float Coefficient)
        {
            bool DerivativeCorrect = false;
            return (CorrelationCoeff(DependentVector, DependentVectorBaseIndex, NumDataPoints, IndependentVector, DerivativeCorrect,
                                  CenterDependent, CenterIndependent, out Coefficient));
        }

        // Compute the coefficient of correlation between two vectors.  Normally,
        // the dependent vector is the y-axis and the independent vector is the x-axis.
        // You may specify the index and number of points used in the vector.
        public static bool CorrelationCoeff(float[] DependentVector, int DependentVectorBaseIndex, int NumDataPoints, float[] IndependentVector,
                                        bool DerivativeCorrect, bool CenterDependent, bool CenterIndependent, out float Coefficient)
        {
            bool FunctionReturn = false;
            int IVIndex; // Index used for the loops.
            int NumPoints = 0;
            Coefficient = 0.0f;

            // Validate arguments.
            // Ensure the independent vector is the same size as the dependent vector.
            // It is up to the user to ensure the dependent vector is the same size as the
            // data value.  We used the numdatapoints for the dependent vector as the actual
            // number of points for the tests.
            if (DependentVector == null) return (FunctionReturn);
            if (IndependentVector == null) return (FunctionReturn);
            // Only the independent array's length is checked; DependentVectorBaseIndex +
            // NumDataPoints must still fit inside DependentVector or indexing throws.
            if (NumDataPoints != IndependentVector.Length) return (FunctionReturn);

            // Initialize the loop variables.
            NumPoints = NumDataPoints;
            float Mean1 = 0.0f;
            float Mean2 = 0.0f;
            float Y;
            float X;
            // Means are taken only over pairs where neither value is NaN, so both means use the
            // same points as the sums below.
            if (CenterDependent || CenterIndependent)
            {
                // Initialize the mean values.
                int Count = 0;
                IVIndex = 0;
                for (; IVIndex < NumPoints; IVIndex++)
                {
                    Y = DependentVector[IVIndex + DependentVectorBaseIndex];
                    X = IndependentVector[IVIndex];
                    if (!float.IsNaN(Y) && !float.IsNaN(X))
                    {
                        Count = Count + 1;
                        if (CenterDependent)
                        {
                            Mean1 = Mean1 + Y;
                        }
                        if (CenterIndependent)
                        {
                            Mean2 = Mean2 + X;
                        }
                    }
                }

                // Only divide by count if it is greater than zero, otherwise we could get infinity (NaN) results.
                if (Count > 0)
                {
                    // If every pair holds a NaN, Count stays zero and both means stay zero.
                    if (CenterDependent)
                        Mean1 = Mean1 / Count;
                    if (CenterIndependent)
                        Mean2 = Mean2 / Count;
                }
            }
            else
            {
                // Initialize the mean values.
                Mean1 = 0.0f;
                Mean2 = 0.0f;
            }

            // Initialize the computational series.
            float Y2;
            float X2;
            float V = 0.0f;
            float U = 0.0f;
            float W = 0.0f;
            IVIndex = 0;
            for (; IVIndex < NumPoints; IVIndex++)
            {
                if (DerivativeCorrect == true)
                {
                    // Apply the derivative correction.
                    if (IVIndex != 0 && IVIndex != (NumPoints - 1))
                    {
                        // Each term uses the neighbour differences y[i+1]-y[i-1] and
                        // x[i+1]-x[i-1], with no mean subtracted. The first and last points have
                        // no pair of neighbours and are skipped, so fewer than three points gives
                        // no terms and a false return.
                        Y = DependentVector[IVIndex + DependentVectorBaseIndex + 1];
                        Y2 = DependentVector[IVIndex + DependentVectorBaseIndex - 1];
                        X = IndependentVector[IVIndex + 1];
                        X2 = IndependentVector[IVIndex - 1];
                        // A pair counts only if all four neighbour values are non-NaN.
                        if (!float.IsNaN(Y) && !float.IsNaN(Y2) && !float.IsNaN(X) && !float.IsNaN(X2))
                        {
                            FunctionReturn = true;
                            Y -= Y2;
                            X -= X2;
                            V = V + Y * Y;
                            U = U + Y * X;
                            W = W + X * X;
                        }
                    }
                }
                else
                {
                    // Do not apply the derivative correctiotn.
                    Y = DependentVector[IVIndex + DependentVectorBaseIndex];
                    X = IndependentVector[IVIndex];
                    // Pairs with a NaN on either side are skipped rather than failing the whole
                    // call.
                    if (!float.IsNaN(Y) && !float.IsNaN(X))
                    {
                        FunctionReturn = true;
                        Y -= Mean1;
                        X -= Mean2;
                        V = V + Y * Y;
                        U = U + Y * X;
                        W = W + X * X;
                    }
                }
            }

            // The final computation.
            if (V > 0 && W > 0)
            {
                // This is the squared correlation, so the sign is lost and the result lies in
                // 0..1. For example, y={1,2,3} and x={2,4,6}, both centered, give deviations
                // -1,0,1 and -2,0,2. That makes V=2, U=4 and W=8, so 16/(2*8)=1.
                Coefficient = (U * U) / (V * W);
            }

            // True means at least one pair was used. A constant vector leaves V or W at zero, so
            // the result can be true while Coefficient is still 0.
            return (FunctionReturn);
        }


    }
}
