/*
 * Exercises the matrix helpers on small double[,] arrays whose results can be worked out by hand:
 * editing (create, clone, extract, insert, delete, exchange, replace), arithmetic, inversion,
 * least squares and eigen analysis. Each helper returns a bool for success and hands its result
 * back through an out parameter, so each case asserts the flag before the value. The last calls in
 * each test pass shapes that do not fit and expect false. The shared 2×3 matrix A is readonly only
 * as a reference, so the clone check near the start also confirms that A is never written into.
 * Near, from the statically imported Assertions, is used where floating results need a tolerance.
 */
using System;
using Xunit;
using static BasicMathOperations.Tests.Assertions;

namespace BasicMathOperations.Tests
{
    public class MatrixTests
    {
        /// <summary>
        /// Shared 2×3 input. readonly fixes the reference, not the elements, so a helper that wrote
        /// into its argument would change A for every later assertion.
        /// </summary>
        private static readonly double[,] A = { { 1, 2, 3 }, { 4, 5, 6 } };

        [Fact]
        public void MatrixEditing()
        {
            double[,] M;
            // MtxCreate(2, 2, 7) gives 2 rows and 2 columns, every entry 7.
            Assert.True(MatrixTools.MtxCreate(2, 2, 7, out M));
            Assert.Equal(new double[,] { { 7, 7 }, { 7, 7 } }, M);
            // Writing 9 into the clone while A[0, 0] stays 1 shows that MtxClone copies the
            // elements and does not share the array.
            Assert.True(MatrixTools.MtxClone(A, out M));
            M[0, 0] = 9;
            Assert.Equal(1, A[0, 0]);
            Assert.True(MatrixTools.MtxSize(A, out int Rows, out int Columns));
            Assert.Equal((2, 3), (Rows, Columns));

            // Indices are zero-based: row 1 of A is {4,5,6} and column 2 is {3,6}. Each comes back
            // as a 1×n or n×1 matrix, not as a vector.
            Assert.True(MatrixTools.MtxExtractRow(A, 1, out M));
            Assert.Equal(new double[,] { { 4, 5, 6 } }, M);
            Assert.True(MatrixTools.MtxExtractColumn(A, 2, out M));
            Assert.Equal(new double[,] { { 3 }, { 6 } }, M);
            // Row index first, then column: A[1, 0] is 4.
            Assert.True(MatrixTools.MtxExtractElement(A, 1, 0, out double Value));
            Assert.Equal(4, Value);

            // Position first, then count: MtxAddRows(A, 1, 1) puts one zero row before row 1, and
            // MtxAddColumns(A, 0, 1) puts one zero column in front.
            Assert.True(MatrixTools.MtxAddRows(A, 1, 1, out M));
            Assert.Equal(new double[,] { { 1, 2, 3 }, { 0, 0, 0 }, { 4, 5, 6 } }, M);
            Assert.True(MatrixTools.MtxAddColumns(A, 0, 1, out M));
            Assert.Equal(new double[,] { { 0, 1, 2, 3 }, { 0, 4, 5, 6 } }, M);
            // The position may equal the row count (2 here) to append at the end. A plain double[]
            // is taken as a single row, and in InsertColumns as a single column, where position 3
            // appends after A's three columns.
            Assert.True(MatrixTools.MtxInsertRows(A, new double[,] { { 7, 8, 9 } }, 2, out M));
            Assert.Equal(new double[,] { { 1, 2, 3 }, { 4, 5, 6 }, { 7, 8, 9 } }, M);
            Assert.True(MatrixTools.MtxInsertRows(A, new double[] { 7, 8, 9 }, 0, out M));
            Assert.Equal(new double[,] { { 7, 8, 9 }, { 1, 2, 3 }, { 4, 5, 6 } }, M);
            Assert.True(MatrixTools.MtxInsertColumns(A, new double[,] { { 0 }, { 0 } }, 1, out M));
            Assert.Equal(new double[,] { { 1, 0, 2, 3 }, { 4, 0, 5, 6 } }, M);
            Assert.True(MatrixTools.MtxInsertColumns(A, new double[] { 8, 9 }, 3, out M));
            Assert.Equal(new double[,] { { 1, 2, 3, 8 }, { 4, 5, 6, 9 } }, M);

            // The two indices are an inclusive first and last: (0, 0) removes row 0 only, and (1,
            // 1) removes column 1 only. The pair (2, 0) still returns true, but with a null
            // result.
            Assert.True(MatrixTools.MtxDeleteRows(A, 0, 0, out M));
            Assert.Equal(new double[,] { { 4, 5, 6 } }, M);
            Assert.True(MatrixTools.MtxDeleteColumns(A, 2, 0, out M));
            Assert.Null(M);
            Assert.True(MatrixTools.MtxDeleteColumns(A, 1, 1, out M));
            Assert.Equal(new double[,] { { 1, 3 }, { 4, 6 } }, M);
            // On a vector the last index 5 lies past the end of {1,2,3}, and deleting from 1
            // onward leaves {1}.
            Assert.True(MatrixTools.MtxDeleteColumns(new double[] { 1, 2, 3 }, 1, 5, out double[] V));
            Assert.Equal(new double[] { 1 }, V);

            double[,] Square = { { 1, 2 }, { 3, 4 } };
            // A zero row and a zero column go in at index 1, turning 2×2 into 3×3. Deleting the
            // same row and column gives Square back.
            Assert.True(MatrixTools.MtxSquareInsertRowColumn(Square, 1, 1, out M));
            Assert.Equal(new double[,] { { 1, 0, 2 }, { 0, 0, 0 }, { 3, 0, 4 } }, M);
            Assert.True(MatrixTools.MtxSquareDeleteRowColumn(M, 1, 1, out M));
            Assert.Equal(Square, M);

            // Exchanges return a new matrix and leave Square as it was, so the column exchange
            // also starts from {{1,2},{3,4}}.
            Assert.True(MatrixTools.MtxExchangeRows(Square, 0, 1, out M));
            Assert.Equal(new double[,] { { 3, 4 }, { 1, 2 } }, M);
            Assert.True(MatrixTools.MtxExchangeColumns(Square, 0, 1, out M));
            Assert.Equal(new double[,] { { 2, 1 }, { 4, 3 } }, M);
            // The Replace calls have no out value and write into M itself. ReplaceElement takes
            // the value, then row and column. Trace: {{2,1},{4,3}} → row 0 = {5,6} → column 1 =
            // {7,8} gives {{5,7},{4,8}} → M[1,0] = 0.
            Assert.True(MatrixTools.MtxReplaceRow(M, new double[,] { { 5, 6 } }, 0));
            Assert.True(MatrixTools.MtxReplaceColumn(M, new double[] { 7, 8 }, 1));
            Assert.True(MatrixTools.MtxReplaceElement(M, 0, 1, 0));
            Assert.Equal(new double[,] { { 5, 7 }, { 0, 8 } }, M);
            // Either a vector or a one-row or one-column matrix works: {{5,7},{0,8}} → row 1 =
            // {1,1} → column 0 = {2,2} gives {{2,7},{2,1}}.
            Assert.True(MatrixTools.MtxReplaceRow(M, new double[] { 1, 1 }, 1));
            Assert.True(MatrixTools.MtxReplaceColumn(M, new double[,] { { 2 }, { 2 } }, 0));
            Assert.Equal(new double[,] { { 2, 7 }, { 2, 1 } }, M);

            // A 2-row matrix has no row 2, a 2-column row does not fit 3 columns, column 3 is out
            // of range, and A is not square.
            Assert.False(MatrixTools.MtxExtractRow(A, 2, out M));
            Assert.False(MatrixTools.MtxInsertRows(A, new double[,] { { 1, 2 } }, 0, out M));
            Assert.False(MatrixTools.MtxReplaceElement(A, 1, 0, 3));
            Assert.False(MatrixTools.MtxSquareInsertRowColumn(A, 0, 1, out M));
        }

        [Fact]
        public void MatrixArithmetic()
        {
            double[,] M;
            Assert.True(MatrixTools.MtxTranspose(A, out double[,] At));
            Assert.Equal(new double[,] { { 1, 4 }, { 2, 5 }, { 3, 6 } }, At);
            // A·Aᵀ: 1+4+9 = 14, 4+10+18 = 32, 16+25+36 = 77.
            Assert.True(MatrixTools.MtxMultiply(A, At, out M));
            Assert.Equal(new double[,] { { 14, 32 }, { 32, 77 } }, M);
            // A vector on the left acts as a row, so {1,1}·A sums the rows of A to {5,7,9}. On the
            // right it acts as a column: A·{1,0,-1} = {1-3, 4-6} = {-2,-2}.
            Assert.True(MatrixTools.MtxMultiply(new double[] { 1, 1 }, A, out M));
            Assert.Equal(new double[,] { { 5, 7, 9 } }, M);
            Assert.True(MatrixTools.MtxMultiply(A, new double[] { 1, 0, -1 }, out M));
            Assert.Equal(new double[,] { { -2 }, { -2 } }, M);
            // The single column or row acts as a diagonal that scales the other matrix's rows: A's
            // rows by 2 and 3, and At's rows {1,4}, {2,5}, {3,6} by 1, 0 and 2.
            Assert.True(MatrixTools.MtxExpandedMultiply(new double[,] { { 2 }, { 3 } }, A, out M));
            Assert.Equal(new double[,] { { 2, 4, 6 }, { 12, 15, 18 } }, M);
            Assert.True(MatrixTools.MtxExpandedMultiply(new double[,] { { 1, 0, 2 } }, At, out M));
            Assert.Equal(new double[,] { { 1, 4 }, { 0, 0 }, { 6, 12 } }, M);

            // A row against a column gives 4+10+18 = 32, and two columns give 3+8 = 11. Two 2×3
            // matrices are refused further down.
            Assert.True(MatrixTools.MtxDotProduct(new double[,] { { 1, 2, 3 } }, new double[,] { { 4 }, { 5 }, { 6 } }, out double Dot));
            Assert.Equal(32, Dot);
            Assert.True(MatrixTools.MtxDotProduct(new double[,] { { 1 }, { 2 } }, new double[,] { { 3 }, { 4 } }, out Dot));
            Assert.Equal(11, Dot);

            // 2·A + (-1)·A must give A back.
            Assert.True(MatrixTools.MtxAdd(A, 2, A, -1, out M));
            Assert.Equal(A, M);
            // (A + 1)·2/4 = (A + 1)/2, so {1,2,3} becomes {1,1.5,2}.
            Assert.True(MatrixTools.MtxAddConstant(A, 1, out M));
            Assert.True(MatrixTools.MtxMultiplyConstant(M, 2, out M));
            Assert.True(MatrixTools.MtxDivideConstant(M, 4, out M));
            Assert.Equal(new double[,] { { 1, 1.5, 2 }, { 2.5, 3, 3.5 } }, M);
            // The InPlace forms overwrite M: ((M - 1)·4)/2 gives {{0,1,2},{3,4,5}}, and adding
            // -1·A then leaves -1 everywhere.
            Assert.True(MatrixTools.MtxAddConstantInPlace(M, -1));
            Assert.True(MatrixTools.MtxMultiplyConstantInPlace(M, 4));
            Assert.True(MatrixTools.MtxDivideConstantInPlace(M, 2));
            Assert.True(MatrixTools.MtxAddScaledMatrixInPlace(M, A, -1));
            Assert.Equal(new double[,] { { -1, -1, -1 }, { -1, -1, -1 } }, M);
            Assert.True(MatrixTools.MtxElementMultiply(A, A, out M));
            Assert.Equal(new double[,] { { 1, 4, 9 }, { 16, 25, 36 } }, M);
            // The divisor holds a 0, yet the call succeeds. The expected entry there is 0 rather
            // than an infinity or NaN; elsewhere 16/4, 25/5 and 36/6 give 4, 5 and 6.
            Assert.True(MatrixTools.MtxElementDivide(M, new double[,] { { 1, 2, 0 }, { 4, 5, 6 } }, out M));
            Assert.Equal(new double[,] { { 1, 2, 0 }, { 4, 5, 6 } }, M);

            double[,] Square = { { 3, 4 }, { 0, 5 } };
            // CreateDiagonal returns the diagonal as a 1×n row. SquareDiagonal keeps it in a
            // square matrix with zeros elsewhere.
            Assert.True(MatrixTools.MtxCreateDiagonal(Square, out M));
            Assert.Equal(new double[,] { { 3, 5 } }, M);
            Assert.True(MatrixTools.MtxSquareDiagonal(Square, out M));
            Assert.Equal(new double[,] { { 3, 0 }, { 0, 5 } }, M);
            // Each row is divided by its Euclidean length: {3,4}/5 and {0,5}/5. By column, {3,0}
            // is divided by 3 and {4,5} by √41.
            Assert.True(MatrixTools.MtxNormalizeByRow(Square, out M));
            Near(new double[,] { { 0.6, 0.8 }, { 0, 1 } }, M, 1e-12);
            Assert.True(MatrixTools.MtxNormalizeByColumn(Square, out M));
            Near(new double[,] { { 1, 4 / Math.Sqrt(41) }, { 0, 5 / Math.Sqrt(41) } }, M, 1e-12);
            // For {2,4,6} the mean is 4 and the sample deviation is √((4+0+4)/2) = 2. Centring and
            // scaling gives {-1,0,1}, centring alone {-2,0,2}, and scaling alone {1,2,3}.
            double[,] Row = { { 2, 4, 6 } };
            Assert.True(MatrixTools.MtxCenterAndScaleByRow(Row, true, true, out M));
            Near(new double[,] { { -1, 0, 1 } }, M, 1e-12);
            Assert.True(MatrixTools.MtxCenterAndScaleByRow(Row, true, false, out M));
            Near(new double[,] { { -2, 0, 2 } }, M, 1e-12);
            Assert.True(MatrixTools.MtxCenterAndScaleByRow(Row, false, true, out M));
            Near(new double[,] { { 1, 2, 3 } }, M, 1e-12);

            // Shape mismatches: 2×3 times 2×3, a dot product of two matrices, A plus its 3×2
            // transpose, and the diagonal of a non-square matrix.
            Assert.False(MatrixTools.MtxMultiply(A, A, out M));
            Assert.False(MatrixTools.MtxDotProduct(A, A, out Dot));
            Assert.False(MatrixTools.MtxAdd(A, 1, At, 1, out M));
            Assert.False(MatrixTools.MtxCreateDiagonal(A, out M));
        }

        [Fact]
        public void MatrixInverseAndLinearLeastSquares()
        {
            // Determinant 4·(6-1) - 1·(2-0) = 18, so the matrix is invertible.
            double[,] Symmetric = { { 4, 1, 0 }, { 1, 3, 1 }, { 0, 1, 2 } };
            Assert.True(MatrixTools.MtxSquareInverse(Symmetric, out double[,] Inverse));
            Assert.True(MatrixTools.MtxMultiply(Symmetric, Inverse, out double[,] Identity));
            Near(new double[,] { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } }, Identity, 1e-12);

            // The left inverse (TᵀT)⁻¹Tᵀ: TᵀT = {{3,3},{3,5}} with determinant 6, whose inverse
            // times Tᵀ gives the expected rows, the intercept and slope weights for x = 0, 1, 2.
            double[,] Tall = { { 1, 0 }, { 1, 1 }, { 1, 2 } };
            Assert.True(MatrixTools.PreInverse(Tall, out Inverse));
            Near(new double[,] { { 5 / 6.0, 1 / 3.0, -1 / 6.0 }, { -0.5, 0, 0.5 } }, Inverse, 1e-12);
            Assert.True(MatrixTools.MtxTranspose(Tall, out double[,] Wide));
            // PostInverse of the wide transpose is a right inverse, so Wide times it is the 2×2
            // identity.
            Assert.True(MatrixTools.PostInverse(Wide, out Inverse));
            Assert.True(MatrixTools.MtxMultiply(Wide, Inverse, out Identity));
            Near(new double[,] { { 1, 0 }, { 0, 1 } }, Identity, 1e-12);

            // (0,2), (1,5), (2,8) and (3,11) lie on y = 2 + 3x exactly.
            Assert.True(MatrixTools.SimpleLLS(new double[] { 0, 1, 2, 3 }, new double[] { 2, 5, 8, 11 }, out double Intercept, out double Slope));
            Assert.Equal(2, Intercept, 12);
            Assert.Equal(3, Slope, 12);

            // A is not square, a wide matrix has no left inverse and a tall one no right inverse,
            // and x and y arrays of unequal length are refused.
            Assert.False(MatrixTools.MtxSquareInverse(A, out Inverse));
            Assert.False(MatrixTools.PreInverse(Wide, out Inverse));
            Assert.False(MatrixTools.PostInverse(Tall, out Inverse));
            Assert.False(MatrixTools.SimpleLLS(new double[] { 1, 2 }, new double[] { 1 }, out Intercept, out Slope));
        }

        [Fact]
        public void Inverse_SingularMatrixReportsThePivot()
        {
            // The second row is twice the first. The overload with ErrorParam reports 1, which the
            // test name treats as the pivot. PostInverse does the same for rows in ratio 2, and
            // constant x gives SimpleLLS no slope.
            double[,] Singular = { { 1, 2 }, { 2, 4 } };
            Assert.False(MatrixTools.MtxSquareInverse(Singular, out double[,] Inverse, out int ErrorParam));
            Assert.Equal(1, ErrorParam);
            Assert.False(MatrixTools.PostInverse(new double[,] { { 1, 2, 3 }, { 2, 4, 6 } }, out Inverse, out ErrorParam));
            Assert.Equal(1, ErrorParam);
            Assert.False(MatrixTools.SimpleLLS(new double[] { 1, 1, 1 }, new double[] { 1, 2, 3 }, out double Intercept, out double Slope));
        }

        [Fact]
        public void EigenAnalysis()
        {
            // The eigenvalues are 3 and 3 ± √3; they sum to the trace 4+3+2 = 9, and their product
            // is the determinant 18.
            double[,] Symmetric = { { 4, 1, 0 }, { 1, 3, 1 }, { 0, 1, 2 } };
            Assert.True(MatrixTools.EigenAnalysis(Symmetric, 3, 100, 1,
                out double[,] UArray, out double[,] BArray, out double[,] Eigen, out double EigenSum, out int EigensRtd));
            // All three requested eigenvalues are returned, as a 1×3 row in descending order.
            Assert.Equal(3, EigensRtd);
            Assert.Equal(9, EigenSum, 9);
            Near(new double[,] { { 3 + Math.Sqrt(3), 3, 3 - Math.Sqrt(3) } }, Eigen, 1e-6);
            for (int k = 0; k < 3; k++)
            {
                // each loading is a unit eigenvector of the matrix, and so is each score here
                Assert.True(MatrixTools.MtxExtractColumn(BArray, k, out double[,] Vector));
                Assert.True(MatrixTools.MtxMultiply(Symmetric, Vector, out double[,] Product));
                Assert.True(MatrixTools.MtxMultiplyConstant(Vector, Eigen[0, k], out double[,] Scaled));
                Near(Scaled, Product, 1e-5);
                // A squared length of 1 rules out a vector that has the right direction but is not
                // normalised.
                Assert.True(MatrixTools.MtxDotProduct(Vector, Vector, out double Length));
                Assert.Equal(1, Length, 9);
                Assert.True(MatrixTools.MtxExtractColumn(UArray, k, out double[,] Score));
                // With the last integer 1, the score columns equal the loadings.
                Near(Vector, Score, 1e-5);
            }

            // A non-square matrix is refused, and Eigen is left null.
            Assert.False(MatrixTools.EigenAnalysis(A, 2, 100, 1, out UArray, out BArray, out Eigen, out EigenSum, out EigensRtd));
            Assert.Null(Eigen);
        }

        [Fact]
        public void EigenAnalysis_CovarianceAndPercentVariance()
        {
            // covariance: eigenvalues of X'X, loadings its eigenvectors, scores X times the loadings
            double[,] X = { { 1, 2 }, { 3, 4 }, { 5, 6 } };
            Assert.True(MatrixTools.EigenAnalysis(X, 2, 100, 3,
                out double[,] UArray, out double[,] BArray, out double[,] Eigen, out double EigenSum, out int EigensRtd));
            // XᵀX = {{35,44},{44,56}}, so the two eigenvalues sum to the trace 91 and multiply to
            // 1960 - 1936 = 24.
            Assert.Equal(91, EigenSum, 9);
            Near(new double[,] { { 90.73549491, 0.26450509 } }, Eigen, 1e-6);
            // With the last integer 3, the scores are X times the loadings. The loading entries
            // are compared as absolute values because the sign of an eigenvector is not fixed.
            Assert.True(MatrixTools.MtxMultiply(X, BArray, out double[,] Scores));
            Near(Scores, UArray, 1e-6);
            Assert.Equal(0.61962948, Math.Abs(BArray[0, 0]), 6);
            Assert.Equal(0.78489445, Math.Abs(BArray[1, 0]), 6);

            // the first eigenvalue already explains half of the trace
            double[,] Symmetric = { { 4, 1, 0 }, { 1, 3, 1 }, { 0, 1, 2 } };
            Assert.True(MatrixTools.EigenAnalysis(Symmetric, 3, 50, 2,
                out UArray, out BArray, out Eigen, out EigenSum, out EigensRtd));
            // With 50 and mode 2, only one eigenvalue is kept: 3 + √3 ≈ 4.73 is already more than
            // half of 9.
            Assert.Equal(1, EigensRtd);
            // The outputs are cut to the count returned: Eigen is 1×1 and the loadings are 3×1.
            Assert.Equal(1, Eigen.GetLength(1));
            Assert.Equal(3, BArray.GetLength(0));
            Assert.Equal(1, BArray.GetLength(1));
        }
    }
}
