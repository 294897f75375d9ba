/*
 * Static helpers for one-dimensional double arrays: reshaping (insert, delete, extract, replace),
 * element-wise and constant arithmetic, range statistics, noise measures, polynomial smoothing and
 * differentiation filters, polynomial least-squares fitting with root finding, and iterative
 * baseline correction. Success is reported through a bool, and results come back through out
 * parameters or by changing the caller's array in place, so callers must check the bool rather
 * than expect exceptions for bad indexes. Index ranges are inclusive, and many range overloads
 * swap a reversed start and end. The higher routines are built from the lower ones: smoothing
 * calls coefficient generation and then the filter, Mean calls Sum, Variance calls Mean, and the
 * monotonic fit, root finder and baseline correction all call PolynomialLeastSquares, which does
 * its matrix work through MatrixTools.
 */
using System;
using System.Collections.Generic;
using NorleriaUtilities;

namespace BasicMathOperations
{
    /// <summary>
    /// Holds no fields, so each method works only on its arguments; the arrays passed in are the
    /// only state shared between calls.
    /// </summary>
    public class BasicArrayMath
    {
        /// <summary>
        /// Builds a new array with NewNumColumns zero-valued slots opened at InsertIndex and leaves
        /// DataArray unchanged. InsertIndex may equal the length, which appends the zeros. Example:
        /// [1,2,3] with InsertIndex 1 and NewNumColumns 2 gives [1,0,0,2,3].
        /// </summary>
        public static bool AddArrayColumns(double[] DataArray, int InsertIndex, int NewNumColumns, out double[] ResultArray)
        {
            bool Success = true;
            int Columns = 0;
            int ColumnsInResult = 0;
            int i = 0;
            int k = 0;

            // ResultArray stays null on every failing path, so a false return also means there is
            // no array to use.
            ResultArray = null;

            if (DataArray == null)
            {
                return false;
            }

            // GetLength(0) is the element count of a one-dimensional array, so each "column" here
            // is a single element.
            Columns = DataArray.GetLength(0);

            // A zero count returns an independent copy rather than DataArray itself, so the caller
            // can change the result without touching the input.
            if (NewNumColumns == 0)
            {
                ResultArray = (double[])DataArray.Clone();
                return true;
            }

            if (NewNumColumns < 0)
            {
                return false;
            }

            // InsertIndex equal to Columns is accepted and places the new slots after the last
            // element.
            if (InsertIndex < 0 || InsertIndex > Columns)
            {
                return false;

            }

            ColumnsInResult = Columns + NewNumColumns;

            ResultArray = new double[ColumnsInResult];

            for (i = 0; i < ColumnsInResult; i++)
            {
                ResultArray[i] = 0;
            }

            // k is the write position in ResultArray; it runs ahead of i once the zero slots have
            // been skipped.
            k = 0;

            for (i = 0; i < InsertIndex; i++)
            {
                ResultArray[k] = DataArray[i];
                k++;
            }

            // The gap only has to be skipped when elements follow the insertion point; with
            // InsertIndex == Columns the zeros already sit at the end.
            if (Columns - InsertIndex > 0)
            {
                // Jumping k past NewNumColumns leaves those slots at zero. In the example k moves
                // from 1 to 3, so the values 2 and 3 land at indexes 3 and 4.
                k = k + NewNumColumns;

                for (i = InsertIndex; i < Columns; i++)
                {
                    ResultArray[k] = DataArray[i];
                    k++;
                }
            }



            return Success;
        }


        /// <summary>
        /// Returns a new array with NumColumnsToDelete elements removed from DeleteIndex on; a
        /// count that runs past the end is cut to what is left. Example: [1,2,3,4,5] with
        /// DeleteIndex 3 and count 5 becomes count 2 and gives [1,2,3].
        /// </summary>
        public static bool DeleteArrayColumns(double[] DataArray, int DeleteIndex, int NumColumnsToDelete, out double[] ResultArray)
        {
            bool Success = true;
            int Columns = 0;
            int i = 0;
            int k = 0;

            ResultArray = null;

            if (DataArray == null)
            {
                return false;
            }

            Columns = DataArray.GetLength(0);

            if (NumColumnsToDelete == 0)
            {
                ResultArray = (double[])DataArray.Clone();
                return true;
            }

            if (NumColumnsToDelete < 0)
            {
                return false;
            }

            // DeleteIndex may equal the length; the count is then clipped to zero and the result
            // is a full copy.
            if (DeleteIndex < 0 || DeleteIndex > Columns)
            {
                return false;

            }

            if (DeleteIndex + NumColumnsToDelete > Columns)
            {
                NumColumnsToDelete = Columns - DeleteIndex;
            }

            ResultArray = new double[Columns - NumColumnsToDelete];

            i = 0;
            k = 0;

            for (i = 0; i < DeleteIndex; i++)
            {
                ResultArray[k] = DataArray[i];
                k++;
            }

            // After the first loop i equals DeleteIndex; adding the count makes the second loop
            // resume just after the deleted block.
            i = i + NumColumnsToDelete;

            for (; i < Columns; i++)
            {
                ResultArray[k] = DataArray[i];
                k++;
            }

            return Success;
        }

        /// <summary>
        /// Returns a copy one element longer with InsertValue at InsertIndex and the later elements
        /// shifted right; InsertIndex may equal the length to append. Example: [1,2] with 9 at 1
        /// gives [1,9,2]. An out-of-range index leaves ResultArray null and returns false.
        /// </summary>
        public static bool Insert(double[] DataArray, double InsertValue, int InsertIndex, out double[] ResultArray)
        {
            bool Success = false;
            int i = 0;
            int k = 0;

            ResultArray = null;

            if (DataArray == null)
            {
                return false;
            }

            int NumElements = DataArray.GetLength(0);

            if (InsertIndex >= 0 && InsertIndex <= NumElements)
            {
                ResultArray = new double[NumElements + 1];

                if (ResultArray != null)
                {
                    k = 0;
                    for (i = 0; i < InsertIndex; i++)
                    {
                        ResultArray[k] = DataArray[i];
                        k++;
                    }

                    // k equals InsertIndex here, so the new value takes that slot before the tail
                    // is copied one place further on.
                    ResultArray[k] = InsertValue;

                    k++;
                    for (i = InsertIndex; i < NumElements; i++)
                    {
                        ResultArray[k] = DataArray[i];
                        k++;
                    }

                    Success = true;
                }
            }

            return Success;
        }

        /// <summary>
        /// Splices the whole InsertArray into a new array at InsertIndex; an empty InsertArray
        /// gives a plain copy. Example: [1,4] with [2,3] at 1 gives [1,2,3,4].
        /// </summary>
        public static bool Insert(double[] DataArray, double[] InsertArray, int InsertIndex, out double[] ResultArray)
        {
            bool Success = false;
            int i = 0;
            int k = 0;

            ResultArray = null;

            if (DataArray == null)
            {
                return false;
            }

            if (InsertArray == null)
            {
                return false;
            }

            int NumElements = DataArray.GetLength(0);
            int NumInsertElements = InsertArray.GetLength(0);

            if (InsertIndex >= 0 && InsertIndex <= NumElements)
            {
                ResultArray = new double[NumElements + NumInsertElements];

                if (ResultArray != null)
                {
                    k = 0;
                    for (i = 0; i < InsertIndex; i++)
                    {
                        ResultArray[k] = DataArray[i];
                        k++;
                    }

                    // The inserted block is written straight after the head, so the tail loop then
                    // starts writing at InsertIndex + NumInsertElements.
                    for (i = 0; i < NumInsertElements; i++)
                    {
                        ResultArray[k] = InsertArray[i];
                        k++;
                    }

                    for (i = InsertIndex; i < NumElements; i++)
                    {
                        ResultArray[k] = DataArray[i];
                        k++;
                    }

                    Success = true;
                }
            }

            return Success;

        }

        /// <summary>
        /// Copies the inclusive range between the two indexes into a new array; the indexes may
        /// come in either order. Example: [5,6,7,8,9] with 4 and 2 gives [7,8,9].
        /// </summary>
        public static bool Extract(double[] DataArray, int StartIndex, int EndIndex, out double[] ResultArray)
        {
            bool Success = false;
            int i = 0;
            int k = 0;

            ResultArray = null;

            if (DataArray == null)
            {
                return false;
            }

            int NumElements = DataArray.GetLength(0);

            // Both indexes must lie inside the array, so an empty DataArray always fails.
            if (StartIndex >= 0 && EndIndex >= 0 && StartIndex < NumElements && EndIndex < NumElements)
            {
                if (StartIndex > EndIndex)
                {
                    int tempIndex = StartIndex;
                    StartIndex = EndIndex; EndIndex = tempIndex;
                }

                // The range is inclusive, hence the +1: indexes 2..4 give three elements.
                ResultArray = new double[EndIndex - StartIndex + 1];
                if (ResultArray != null)
                {
                    k = 0;
                    for (i = StartIndex; i <= EndIndex; i++)
                    {
                        ResultArray[k] = DataArray[i];
                        k++;
                    }

                    Success = true;
                }
            }

            return Success;

        }

        /// <summary>
        /// Overwrites part of the existing ResultArray in place with
        /// DataArray[StartIndex..EndIndex], starting at ReplaceIndex; nothing is allocated and
        /// elements outside that window keep their values.
        /// </summary>
        public static bool Replace(double[] DataArray, int StartIndex, int EndIndex, double[] ResultArray, int ReplaceIndex)
        {
            bool Success = false;
            int i = 0;

            if (DataArray == null)
            {
                return false;
            }

            if (ResultArray == null)
            {
                return false;
            }

            int NumElements = DataArray.GetLength(0);
            int NumElementsInResult = ResultArray.GetLength(0);

            // Math.Abs lets the destination bound be checked before the indexes are ordered:
            // copying 3 elements (span 2) to ReplaceIndex 5 needs a ResultArray of length at least
            // 8.
            if (StartIndex >= 0 && EndIndex >= 0 && StartIndex < NumElements && EndIndex < NumElements && ReplaceIndex >= 0 && ReplaceIndex + Math.Abs(EndIndex - StartIndex) < NumElementsInResult)
            {
                if (StartIndex > EndIndex)
                {
                    int tempIndex = StartIndex;
                    StartIndex = EndIndex; EndIndex = tempIndex;
                }

                int NumElementsToExtract = EndIndex - StartIndex + 1;

                for (i = 0; i < NumElementsToExtract; i++)
                {
                    ResultArray[ReplaceIndex + i] = DataArray[StartIndex + i];
                }

                Success = true;
            }

            return Success;

        }

        /// <summary>
        /// Returns a new array without the inclusive range; removing every element gives an empty
        /// array and true. Example: [1,2,3,4,5] with 1 and 3 gives [1,5].
        /// </summary>
        public static bool DeleteElements(double[] DataArray, int StartIndex, int EndIndex, out double[] ResultArray)
        {
            bool Success = false;
            int i = 0;
            int k = 0;

            ResultArray = null;

            if (DataArray == null)
            {
                return false;
            }

            int NumElements = DataArray.GetLength(0);

            if (StartIndex >= 0 && EndIndex >= 0 && StartIndex < NumElements && EndIndex < NumElements)
            {
                if (StartIndex > EndIndex)
                {
                    int tempIndex = StartIndex;
                    StartIndex = EndIndex; EndIndex = tempIndex;
                }

                ResultArray = new double[NumElements - (EndIndex - StartIndex + 1)];
                if (ResultArray != null)
                {
                    k = 0;
                    for (i = 0; i < StartIndex; i++)
                    {
                        ResultArray[k] = DataArray[i];
                        k++;
                    }

                    // Resuming at EndIndex + 1 skips exactly the deleted block.
                    for (i = EndIndex + 1; i < NumElements; i++)
                    {
                        ResultArray[k] = DataArray[i];
                        k++;
                    }

                    Success = true;
                }
            }

            return Success;

        }

        /// <summary>
        /// Fills the whole array through the range overload; an empty array yields EndIndex -1,
        /// which fails the range check and returns false.
        /// </summary>
        public static bool FillArrayWithAConstant(double[] DataArray, double Constant)
        {

            if (DataArray == null)
            {
                return false;
            }

            int NumElements = DataArray.GetLength(0);

            return FillArrayWithAConstant(DataArray, 0, NumElements - 1, Constant);
        }


        /// <summary>
        /// Sets every element of the inclusive range in place; the two indexes may be reversed.
        /// </summary>
        public static bool FillArrayWithAConstant(double[] DataArray, int StartIndex, int EndIndex, double Constant)
        {
            bool Success = false;
            int i = 0;

            if (DataArray == null)
            {
                return false;
            }

            int NumElements = DataArray.GetLength(0);

            if (StartIndex >= 0 && EndIndex >= 0 && StartIndex < NumElements && EndIndex < NumElements)
            {
                if (StartIndex > EndIndex)
                {
                    int tempIndex = StartIndex;
                    StartIndex = EndIndex; EndIndex = tempIndex;
                }

                for (i = StartIndex; i <= EndIndex; i++)
                {
                    DataArray[i] = Constant;
                }

                Success = true;
            }

            return Success;
        }



        /// <summary>
        /// Adds Constant to every element in place; returns true for any non-null array, including
        /// an empty one.
        /// </summary>
        public static bool AddConstantToArray(double[] DataArray, double Constant)
        {
            bool Success = true;
            int i = 0;

            if (DataArray == null)
            {
                return false;
            }

            int NumElements = DataArray.GetLength(0);

            for (i = 0; i < NumElements; i++)
            {
                DataArray[i] = DataArray[i] + Constant;
            }

            return Success;
        }

        /// <summary>
        /// Subtracts Constant from every element in place; true for any non-null array, empty
        /// included.
        /// </summary>
        public static bool SubtractConstantFromArray(double[] DataArray, double Constant)
        {
            bool Success = true;
            int i = 0;

            if (DataArray == null)
            {
                return false;
            }

            int NumElements = DataArray.GetLength(0);

            for (i = 0; i < NumElements; i++)
            {
                DataArray[i] = DataArray[i] - Constant;
            }

            return Success;
        }

        /// <summary>
        /// Multiplies every element by Constant in place; true for any non-null array, empty
        /// included.
        /// </summary>
        public static bool MultiplyArrayByConstant(double[] DataArray, double Constant)
        {
            bool Success = true;
            int i = 0;

            if (DataArray == null)
            {
                return false;
            }

            int NumElements = DataArray.GetLength(0);

            for (i = 0; i < NumElements; i++)
            {
                DataArray[i] = DataArray[i] * Constant;
            }

            return Success;
        }

        /// <summary>
        /// Divides in place only when Constant's magnitude exceeds Double.Epsilon, the smallest
        /// positive double, so a zero divisor leaves the array untouched and returns false.
        /// </summary>
        public static bool DivideArrayByConstant(double[] DataArray, double Constant)
        {
            bool Success = false;
            int i = 0;

            if (DataArray == null)
            {
                return false;
            }

            int NumElements = DataArray.GetLength(0);

            if (Math.Abs(Constant) > Double.Epsilon)
            {
                for (i = 0; i < NumElements; i++)
                {
                    DataArray[i] = DataArray[i] / Constant;
                }

                Success = true;
            }

            return Success;

        }


        /// <summary>
        /// Element-wise sum into a new array; the lengths must match and be non-zero, so two empty
        /// arrays fail.
        /// </summary>
        public static bool AddArrays(double[] DataArray1, double[] DataArray2, out double[] ResultArray)
        {
            bool Success = false;
            int i = 0;

            ResultArray = null;

            if (DataArray1 == null || DataArray2 == null)
            {
                return false;
            }

            int NumElements1 = DataArray1.GetLength(0);
            int NumElements2 = DataArray2.GetLength(0);

            if (NumElements1 == NumElements2 && NumElements1 > 0)
            {
                ResultArray = new double[NumElements1];

                if (ResultArray != null)
                {
                    for (i = 0; i < NumElements1; i++)
                    {
                        ResultArray[i] = DataArray1[i] + DataArray2[i];
                    }

                    Success = true;
                }
            }

            return Success;

        }

        /// <summary>
        /// Adds DataArray2 into DataArray1 element by element, changing DataArray1; same length
        /// rules as AddArrays.
        /// </summary>
        public static bool AddArrayInPlace(double[] DataArray1, double[] DataArray2)
        {
            bool Success = false;
            int i = 0;

            if (DataArray1 == null || DataArray2 == null)
            {
                return false;
            }

            int NumElements1 = DataArray1.GetLength(0);
            int NumElements2 = DataArray2.GetLength(0);

            if (NumElements1 == NumElements2 && NumElements1 > 0)
            {
                for (i = 0; i < NumElements1; i++)
                {
                    DataArray1[i] = DataArray1[i] + DataArray2[i];
                }

                Success = true;
            }

            return Success;

        }

        /// <summary>
        /// Element-wise DataArray1 minus DataArray2 into a new array. AutoBaselineCorrect uses it
        /// to take the fitted baseline away from the data, so both arrays there must have the same
        /// non-zero length.
        /// </summary>
        public static bool SubtractArrays(double[] DataArray1, double[] DataArray2, out double[] ResultArray)
        {
            bool Success = false;
            int i = 0;

            ResultArray = null;

            if (DataArray1 == null || DataArray2 == null)
            {
                return false;
            }


            int NumElements1 = DataArray1.GetLength(0);
            int NumElements2 = DataArray2.GetLength(0);


            if (NumElements1 == NumElements2 && NumElements1 > 0)
            {
                ResultArray = new double[NumElements1];

                if (ResultArray != null)
                {
                    for (i = 0; i < NumElements1; i++)
                    {
                        ResultArray[i] = DataArray1[i] - DataArray2[i];
                    }

                    Success = true;
                }
            }

            return Success;

        }

        /// <summary>
        /// Writes DataArray1 - DataArray2 * ScaleFactor into a caller-supplied ResultArray; all
        /// three lengths must be equal and non-zero. Example: 10 - 2 * 3 gives 4.
        /// </summary>
        public static bool SubtractScaledArrays(double[] DataArray1, double[] DataArray2, double[] ResultArray, double ScaleFactor)
        {
            bool Success = false;
            int i = 0;

            if (DataArray1 == null || DataArray2 == null || ResultArray == null)
            {
                return false;
            }

            int NumElements1 = DataArray1.GetLength(0);
            int NumElements2 = DataArray2.GetLength(0);
            int NumElementsResult = ResultArray.GetLength(0);

            if (NumElements1 == NumElements2 && NumElements1 == NumElementsResult && NumElements1 > 0)
            {
                for (i = 0; i < NumElements1; i++)
                {
                    ResultArray[i] = DataArray1[i] - DataArray2[i] * ScaleFactor;
                }

                Success = true;
            }

            return Success;

        }

        /// <summary>
        /// Same formula over two equal-length spans, with results written to ResultArray from index
        /// 0, not from either start index. Example: spans 2..4 and 0..2 fill ResultArray[0..2] with
        /// DataArray1[2..4] - DataArray2[0..2] * ScaleFactor.
        /// </summary>
        public static bool SubtractScaledArrays(double[] DataArray1, int StartIndex1, int EndIndex1, double[] DataArray2, int StartIndex2, int EndIndex2, double[] ResultArray, double ScaleFactor)
        {
            bool Success = false;
            int i = 0;

            if (DataArray1 == null || DataArray2 == null || ResultArray == null)
            {
                return false;
            }

            int NumElements1 = DataArray1.GetLength(0);
            int NumElements2 = DataArray2.GetLength(0);
            int NumElementsResult = ResultArray.GetLength(0);

            BasicMathTools.OrderValues(ref StartIndex1, ref EndIndex1);
            BasicMathTools.OrderValues(ref StartIndex2, ref EndIndex2);

            // The spans must cover the same number of elements; the counts are compared after
            // BasicMathTools.OrderValues has been applied to each index pair.
            if (EndIndex1 - StartIndex1 != EndIndex2 - StartIndex2)
            {
                return false;
            }

            int NumElements = EndIndex1 - StartIndex1 + 1;

            // ResultArray only needs room for NumElements values, so it may be shorter than either
            // input array.
            if (NumElements + StartIndex1 <= NumElements1 && NumElements + StartIndex2 <= NumElements2 && NumElements <= NumElementsResult && NumElements > 0)
            {
                i = 0;

                // StartIndex1 and StartIndex2 serve as moving read positions, while i is the write
                // position.
                while (i < NumElements)
                {
                    ResultArray[i] = DataArray1[StartIndex1] - DataArray2[StartIndex2] * ScaleFactor;
                    i++;
                    StartIndex1++;
                    StartIndex2++;
                }

                Success = true;
            }

            return Success;

        }

        /// <summary>
        /// In-place form: each DataArray1 element becomes DataArray1 - DataArray2 * ScaleFactor.
        /// </summary>
        public static bool SubtractScaledArrays(double[] DataArray1, double[] DataArray2, double ScaleFactor)
        {
            bool Success = false;
            int i = 0;


            if (DataArray1 == null || DataArray2 == null)
            {
                return false;
            }

            int NumElements1 = DataArray1.GetLength(0);
            int NumElements2 = DataArray2.GetLength(0);

            if (NumElements1 == NumElements2 && NumElements1 > 0)
            {
                for (i = 0; i < NumElements1; i++)
                {
                    DataArray1[i] = DataArray1[i] - DataArray2[i] * ScaleFactor;
                }

                Success = true;
            }

            return Success;

        }

        /// <summary>
        /// In-place range form: only DataArray1[StartIndex1..EndIndex1] changes; the rest of
        /// DataArray1 keeps its values.
        /// </summary>
        public static bool SubtractScaledArrays(double[] DataArray1, int StartIndex1, int EndIndex1, double[] DataArray2, int StartIndex2, int EndIndex2, double ScaleFactor)
        {
            bool Success = false;
            int i = 0;


            if (DataArray1 == null || DataArray2 == null)
            {
                return false;
            }

            int NumElements1 = DataArray1.GetLength(0);
            int NumElements2 = DataArray2.GetLength(0);

            BasicMathTools.OrderValues(ref StartIndex1, ref EndIndex1);
            BasicMathTools.OrderValues(ref StartIndex2, ref EndIndex2);

            if (EndIndex1 - StartIndex1 != EndIndex2 - StartIndex2)
            {
                return false;
            }

            int NumElements = EndIndex1 - StartIndex1 + 1;

            if (NumElements + StartIndex1 <= NumElements1 && NumElements + StartIndex2 <= NumElements2 && NumElements > 0)
            {
                i = 0;

                while (i < NumElements)
                {
                    DataArray1[StartIndex1] = DataArray1[StartIndex1] - DataArray2[StartIndex2] * ScaleFactor;
                    i++;
                    StartIndex1++;
                    StartIndex2++;
                }

                Success = true;
            }

            return Success;

        }

        /// <summary>
        /// Element-wise product into a new array; the lengths must match and be non-zero.
        /// </summary>
        public static bool MultiplyArrays(double[] DataArray1, double[] DataArray2, out double[] ResultArray)
        {
            bool Success = false;
            int i = 0;

            ResultArray = null;

            if (DataArray1 == null || DataArray2 == null)
            {
                return false;
            }

            int NumElements1 = DataArray1.GetLength(0);
            int NumElements2 = DataArray2.GetLength(0);

            if (NumElements1 == NumElements2 && NumElements1 > 0)
            {
                ResultArray = new double[NumElements1];

                if (ResultArray != null)
                {
                    for (i = 0; i < NumElements1; i++)
                    {
                        ResultArray[i] = DataArray1[i] * DataArray2[i];
                    }

                    Success = true;
                }
            }

            return Success;

        }

        /// <summary>
        /// In-place product into DataArray1; unlike the out version, two empty arrays of equal
        /// length are accepted and return true.
        /// </summary>
        public static bool MultiplyArrays(double[] DataArray1, double[] DataArray2)
        {
            if (DataArray1 == null || DataArray2 == null)
            {
                return false;
            }

            bool Success = false;
            int i = 0;

            int NumElements1 = DataArray1.GetLength(0);
            int NumElements2 = DataArray2.GetLength(0);

            if (NumElements1 == NumElements2)
            {
                for (i = 0; i < NumElements1; i++)
                {
                    DataArray1[i] = DataArray1[i] * DataArray2[i];
                }

                Success = true;
            }

            return Success;

        }

        /// <summary>
        /// Element-wise quotient into a new array with no zero checks, so a zero divisor follows
        /// IEEE rules: 1/0 gives positive infinity and 0/0 gives NaN.
        /// </summary>
        public static bool DivideArrays(double[] DataArray1, double[] DataArray2, out double[] ResultArray)
        {
            bool Success = false;
            int i = 0;

            ResultArray = null;

            if (DataArray1 == null)
            {
                return false;
            }
            if (DataArray2 == null)
            {
                return false;
            }



            int NumElements1 = DataArray1.GetLength(0);
            int NumElements2 = DataArray2.GetLength(0);

            if (NumElements1 == NumElements2 && NumElements1 > 0)
            {
                ResultArray = new double[NumElements1];

                if (ResultArray != null)
                {
                    for (i = 0; i < NumElements1; i++)
                    {
                        ResultArray[i] = DataArray1[i] / DataArray2[i];
                    }

                    Success = true;
                }
            }

            return Success;

        }

        /// <summary>
        /// In-place quotient into DataArray1; two empty arrays return true.
        /// </summary>
        public static bool DivideArrays(double[] DataArray1, double[] DataArray2)
        {
            bool Success = false;

            if (DataArray1 == null || DataArray2 == null)
            {
                return false;
            }

            int NumElements1 = DataArray1.GetLength(0);
            int NumElements2 = DataArray2.GetLength(0);

            if (NumElements1 == NumElements2)
            {
                for (int i = 0; i < NumElements1; i++)
                {
                    // Only the 0/0 case is skipped, leaving that element 0 instead of NaN; a
                    // non-zero value over zero still becomes infinity.
                    if (DataArray2[i] != 0 || DataArray1[i] != 0)
                    {
                        DataArray1[i] = DataArray1[i] / DataArray2[i];
                    }
                }

                Success = true;
            }

            return Success;

        }

        /// <summary>
        /// In place, Array1[i] becomes Array1[i] * ScaleFactor / Array2[i]; for 6, 3 and 2 that is
        /// 9. The same 0/0 skip as DivideArrays applies.
        /// </summary>
        public static bool DivideAndScaleArray(double[] Array1, double[] Array2, double ScaleFactor)
        {
            bool Success = false;

            if (Array1 == null || Array2 == null)
            {
                return false;
            }

            int NumElements1 = Array1.GetLength(0);
            int NumElements2 = Array2.GetLength(0);

            if (NumElements1 == NumElements2)
            {
                for (int i = 0; i < NumElements1; i++)
                {
                    if (Array2[i] != 0 || Array1[i] != 0)
                    {
                        Array1[i] = Array1[i] * ScaleFactor / Array2[i];
                    }
                }

                Success = true;
            }

            return Success;
        }

        /// <summary>
        /// Minimum and maximum of the whole array through the range overload; an empty array fails
        /// that overload's range check.
        /// </summary>
        public static bool MinMax(double[] DataArray, out double Min, out double Max, out int MinIndex, out int MaxIndex)
        {
            Min = 0;
            Max = 0;
            MinIndex = 0;
            MaxIndex = 0;

            if (DataArray == null)
            {
                return false;
            }

            int NumElements = DataArray.GetLength(0);

            return MinMax(DataArray, 0, NumElements - 1, out Min, out Max, out MinIndex, out MaxIndex);
        }



        /// <summary>
        /// Scans the inclusive range, skipping values BasicMathTools.IsNaN flags, and reports the
        /// extremes with their indexes. Comparisons are strict, so ties keep the first index: for
        /// [3,1,1,3] the min index is 1 and the max index is 0.
        /// </summary>
        public static bool MinMax(double[] DataArray, int StartIndex, int EndIndex, out double Min, out double Max, out int MinIndex, out int MaxIndex)
        {
            bool Success = false;
            double SmallNum = 0;
            double BigNum = 0;
            int SmallInd = 0;
            int BigInd = 0;
            int i = 0;
            bool Started = false;

            Min = 0;
            Max = 0;
            MinIndex = 0;
            MaxIndex = 0;

            if (DataArray == null)
            {
                return false;
            }

            int NumElements = DataArray.GetLength(0);

            if (NumElements > 0 && StartIndex >= 0 && StartIndex < NumElements && EndIndex >= 0 && EndIndex < NumElements)
            {
                if (StartIndex > EndIndex)
                {
                    int tempIndex = StartIndex;
                    StartIndex = EndIndex; EndIndex = tempIndex;
                }

                Started = false;
                // The first usable value seeds both extremes; without a seed, a NaN at the start
                // would spoil every later comparison.
                for (i = StartIndex; i <= EndIndex; i++)
                {
                    if (!BasicMathTools.IsNaN(DataArray[i]))
                    {
                        BigNum = SmallNum = DataArray[i];
                        SmallInd = BigInd = i;
                        Started = true;
                        break;
                    }
                }

                Success = false;

                // If every value in the range is flagged, Started stays false and the method
                // returns false with all outputs zero.
                if (Started)
                {
                    // The scan restarts at StartIndex rather than after the seed; rechecking the
                    // seed changes nothing because the comparisons are strict.
                    for (i = StartIndex; i <= EndIndex; i++)
                    {
                        if (!BasicMathTools.IsNaN(DataArray[i]))
                        {
                            if (SmallNum > DataArray[i])
                            {
                                SmallNum = DataArray[i];
                                SmallInd = i;
                            }

                            if (BigNum < DataArray[i])
                            {
                                BigNum = DataArray[i];
                                BigInd = i;
                            }
                        }
                    }

                    Min = SmallNum;
                    Max = BigNum;
                    MinIndex = SmallInd;
                    MaxIndex = BigInd;

                    Success = true;
                }
            }

            return Success;
        }

        /// <summary>
        /// Whole-array wrapper; an empty array returns false with DataSum 0.
        /// </summary>
        public static bool Sum(double[] DataArray, out double DataSum)
        {
            DataSum = 0;


            if (DataArray == null)
            {
                return false;
            }


            int NumElements = DataArray.GetLength(0);

            return Sum(DataArray, 0, NumElements - 1, out DataSum);
        }

        /// <summary>
        /// Adds up the inclusive range, skipping values BasicMathTools.IsNanOrInfinity flags, so
        /// [1, NaN, 2] sums to 3. A range holding only such values gives 0 and true.
        /// </summary>
        public static bool Sum(double[] DataArray, int StartIndex, int EndIndex, out double DataSum)
        {
            bool Success = false;
            double Sum = 0;
            int i = 0;

            DataSum = 0;

            if (DataArray == null)
            {
                return false;
            }

            int NumElements = DataArray.GetLength(0);


            if (StartIndex >= 0 && EndIndex >= 0 && StartIndex < NumElements && EndIndex < NumElements)
            {
                if (StartIndex > EndIndex)
                {
                    int tempIndex = StartIndex;
                    StartIndex = EndIndex; EndIndex = tempIndex;
                }

                if (NumElements > 0)
                {
                    for (i = StartIndex; i <= EndIndex; i++)
                    {
                        if (!BasicMathTools.IsNanOrInfinity(DataArray[i]))
                        {
                            Sum += DataArray[i];
                        }
                    }

                    DataSum = Sum;

                    Success = true;
                }
            }

            return Success;
        }

        /// <summary>
        /// Whole-array wrapper; an empty array returns false without calling the range overload.
        /// </summary>
        public static bool Mean(double[] DataArray, out double DataMean)
        {
            bool Success = false;

            DataMean = 0;

            if (DataArray == null)
            {
                return false;
            }

            int NumElements = DataArray.GetLength(0);



            if (NumElements > 0)
            {
                Success = Mean(DataArray, 0, NumElements - 1, out DataMean);
            }

            return Success;
        }

        /// <summary>
        /// Divides the result from Sum by the count of values Sum actually added, so [2, NaN, 4]
        /// gives 3 rather than 2. The counting loop repeats Sum's skip test so that numerator and
        /// denominator agree.
        /// </summary>
        public static bool Mean(double[] DataArray, int StartIndex, int EndIndex, out double DataMean)
        {
            bool Success = false;
            double SumValue = 0;

            DataMean = 0;

            if (DataArray == null)
            {
                return false;
            }

            int NumElements = DataArray.GetLength(0);


            if (StartIndex >= 0 && EndIndex >= 0 && StartIndex < NumElements && EndIndex < NumElements)
            {
                if (StartIndex > EndIndex)
                {
                    int tempIndex = StartIndex;
                    StartIndex = EndIndex; EndIndex = tempIndex;
                }

                if (NumElements > 0)
                {
                    // Sum repeats the range check and the skip test; its total is used only when
                    // it succeeds.
                    Success = Sum(DataArray, StartIndex, EndIndex, out SumValue);

                    if (Success)
                    {
                        // Sum skips NaN and infinite values, so count only the points it adds
                        int NumSummed = 0;
                        for (int i = StartIndex; i <= EndIndex; i++)
                        {
                            if (!BasicMathTools.IsNanOrInfinity(DataArray[i]))
                            {
                                NumSummed++;
                            }
                        }

                        // With nothing counted the mean stays 0; the method still returns true
                        // once the range is valid.
                        if (NumSummed > 0)
                        {
                            DataMean = SumValue / NumSummed;
                        }
                    }

                    Success = true;
                }
            }

            return Success;
        }

        /// <summary>
        /// Whole-array wrapper; an empty array returns false.
        /// </summary>
        public static bool Variance(double[] DataArray, out double DataVariance)
        {
            bool Success = false;

            DataVariance = 0;

            if (DataArray == null)
            {
                return false;
            }

            int NumElements = DataArray.GetLength(0);


            if (NumElements > 0)
            {
                Success = Variance(DataArray, 0, NumElements - 1, out DataVariance);
            }

            return Success;
        }

        /// <summary>
        /// Sample variance of the inclusive range about the value Mean returns, dividing by one
        /// less than the number of indexes in the range. Example: [1,2,3] has mean 2, squared
        /// deviations summing to 2, and variance 2 / 2 = 1.
        /// </summary>
        public static bool Variance(double[] DataArray, int StartIndex, int EndIndex, out double DataVariance)
        {
            bool Success = false;
            double MeanValue = 0;

            DataVariance = 0;

            if (DataArray == null)
            {
                return false;
            }

            int NumElements = DataArray.GetLength(0);

            if (StartIndex >= 0 && EndIndex >= 0 && StartIndex < NumElements && EndIndex < NumElements)
            {
                if (StartIndex > EndIndex)
                {
                    int tempIndex = StartIndex;
                    StartIndex = EndIndex; EndIndex = tempIndex;
                }

                if (NumElements > 0)
                {
                    Success = Mean(DataArray, StartIndex, EndIndex, out MeanValue);

                    if (Success)
                    {
                        double Variance = 0;

                        for (int i = StartIndex; i <= EndIndex; i++)
                        {
                            Variance += (DataArray[i] - MeanValue) * (DataArray[i] - MeanValue);
                        }

                        // A one-element range would divide by zero, so its variance is set to 0
                        // directly.
                        if (StartIndex == EndIndex)
                        {
                            DataVariance = 0;
                        }
                        else
                        {
                            DataVariance = Variance / (EndIndex - StartIndex);
                        }
                    }

                    Success = true;
                }
            }

            return Success;
        }

        /// <summary>
        /// Whole-array wrapper; an empty array returns false.
        /// </summary>
        public static bool StandardDeviation(double[] DataArray, out double StdDeviation)
        {
            bool Success = false;

            StdDeviation = 0;

            if (DataArray == null)
            {
                return false;
            }

            int NumElements = DataArray.GetLength(0);


            if (NumElements > 0)
            {
                Success = StandardDeviation(DataArray, 0, NumElements - 1, out StdDeviation);
            }

            return Success;
        }

        /// <summary>
        /// Square root of Variance over the same range, so [1,2,3] gives 1; an invalid range fails
        /// inside Variance.
        /// </summary>
        public static bool StandardDeviation(double[] DataArray, int StartIndex, int EndIndex, out double StdDeviation)
        {
            double VarianceValue = 0;

            StdDeviation = 0;

            if (DataArray == null)
            {
                return false;
            }

            int NumElements = DataArray.GetLength(0);

            bool Success = Variance(DataArray, StartIndex, EndIndex, out VarianceValue);

            if (Success)
            {
                StdDeviation = Math.Sqrt(VarianceValue);
            }

            return Success;
        }

        /// <summary>
        /// Measures the spread of the data after removing its mean and, optionally, its
        /// least-squares straight-line trend against the index; Type 0 gives peak-to-peak and any
        /// other Type gives RMS. NaN points are ignored throughout, and a null or empty array
        /// returns 0.
        /// </summary>
        public static double Noise(double[] DataArray, int Type, bool RemoveLinear)
        {
            double Result = 0;

            if (DataArray == null)
            {
                return Result;
            }

            int NumElements = DataArray.GetLength(0);

            if (NumElements > 0)
            {
                int NumActiveElements = 0;
                double SumX = 0;
                double SumY = 0;

                // Works on a copy, so the mean and trend removal never touch the caller's array.
                double[] Data = new double[NumElements];

                // One pass gathers the count and the sums of indexes and values over non-NaN
                // points; after the division below SumX and SumY hold the mean index and the mean
                // value.
                for (int i = 0; i < NumElements; i++)
                {
                    Data[i] = DataArray[i];

                    if (!Double.IsNaN(Data[i]))
                    {
                        NumActiveElements++;
                        SumX += i;
                        SumY += Data[i];
                    }
                }

                if (NumActiveElements > 0)
                {
                    SumX /= NumActiveElements;
                    SumY /= NumActiveElements;
                }

                for (int i = 0; i < NumElements; i++)
                {
                    if (!Double.IsNaN(Data[i]))
                    {
                        // Centering on the mean first lets the slope below be computed with no
                        // intercept term.
                        Data[i] -= SumY;
                    }
                }

                // Least-squares slope against the index, centred on the mean index. Example:
                // [1,3,5] centres to [-2,0,2]; mean index 1 gives SumXDiffSq 2 and SumDiffProd 4,
                // so slope 2, and the data becomes [0,0,0].
                if (RemoveLinear)
                {
                    double SumXDiffSq = 0;
                    double SumDiffProd = 0;
                    double Slope = 0;
                    double XDiff;

                    for (int i = 0; i < NumElements; i++)
                    {
                        if (!Double.IsNaN(Data[i]))
                        {
                            XDiff = i - SumX;
                            SumXDiffSq += XDiff * XDiff;
                            SumDiffProd += XDiff * Data[i];

                        }
                    }

                    Slope = 0;
                    // With a single valid point SumXDiffSq is 0, so the slope stays 0 instead of
                    // dividing by zero.
                    if (SumXDiffSq > 0)
                    {
                        Slope = SumDiffProd / SumXDiffSq;
                    }

                    for (int i = 0; i < NumElements; i++)
                    {
                        if (!Double.IsNaN(Data[i]))
                        {
                            XDiff = i - SumX;
                            Data[i] -= XDiff * Slope;
                        }
                    }

                }

                // Peak to peak is seeded with the first valid point, as in MinMax. For [1,3,5]
                // centred without trend removal it is 2 - (-2) = 4.
                if (Type == 0)
                {
                    // Peak to Peak

                    bool FirstValue = true;
                    double Max = 0;
                    double Min = 0;

                    for (int i = 0; i < NumElements; i++)
                    {
                        if (!Double.IsNaN(Data[i]))
                        {
                            if (FirstValue)
                            {
                                FirstValue = false;
                                Max = Data[i];
                                Min = Data[i];
                            }
                            else if (Data[i] > Max)
                            {
                                Max = Data[i];
                            }
                            else if (Data[i] < Min)
                            {
                                Min = Data[i];
                            }
                        }
                    }

                    Result = (Max - Min);
                }
                else
                {
                    // RMS

                    double SumSq = 0;

                    // RMS about the mean (and trend): the centred [-2,0,2] gives sqrt(8/3), about
                    // 1.63.
                    for (int i = 0; i < NumElements; i++)
                    {
                        if (!Double.IsNaN(Data[i]))
                        {
                            SumSq += Data[i] * Data[i];
                        }
                    }

                    if (NumActiveElements > 0)
                    {
                        SumSq /= NumActiveElements;
                    }

                    Result = Math.Sqrt(SumSq);

                }
            }

            return Result;
        }

        /// <summary>
        /// RMS noise, Type 1.
        /// </summary>
        public static double RMSNoise(double[] DataArray, bool RemoveLinear)
        {
            return (Noise(DataArray, 1, RemoveLinear));
        }

        /// <summary>
        /// Peak-to-peak noise, Type 0.
        /// </summary>
        public static double PPNoise(double[] DataArray, bool RemoveLinear)
        {
            return (Noise(DataArray, 0, RemoveLinear));
        }

        /// <summary>
        /// Smooths dataArray in place with a cubic (order 3) least-squares window of the given
        /// width and edge smoothing on. Width must be at least 4 for order 3 and at most 60;
        /// otherwise coefficient generation fails, false is returned and the data is unchanged.
        /// </summary>
        public static bool Smooth(double[] dataArray, int width)
        {
            double[] coeffs = null;
            int polynomialOrder = 3;
            int derivativeOrder = 0;
            int segmentSize = 1;
            int gap = 0;
            double spacing = 1;

            if (!BasicArrayMath.CalculateSGNorrisCoefficients(width, polynomialOrder, derivativeOrder, segmentSize, gap, out coeffs))
            {
                return false;
            }

            if (!RawSmooth(dataArray, coeffs, derivativeOrder, spacing, true))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// As above with a caller-chosen polynomial order from 1 to 6; edges are still smoothed.
        /// </summary>
        public static bool Smooth(double[] dataArray, int width, int polynomialOrder)
        {
            double[] coeffs = null;
            int derivativeOrder = 0;
            int segmentSize = 1;
            int gap = 0;
            double spacing = 1;

            if (!BasicArrayMath.CalculateSGNorrisCoefficients(width, polynomialOrder, derivativeOrder, segmentSize, gap, out coeffs))
            {
                return false;
            }

            if (!RawSmooth(dataArray, coeffs, derivativeOrder, spacing, true))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// As above with edge smoothing optional; with smoothEdges false, points within half a
        /// window of either end keep their cleaned input values.
        /// </summary>
        public static bool Smooth(double[] dataArray, int width, int polynomialOrder, bool smoothEdges)
        {
            double[] coeffs = null;
            int derivativeOrder = 0;
            int segmentSize = 1;
            int gap = 0;
            double spacing = 1;

            if (!BasicArrayMath.CalculateSGNorrisCoefficients(width, polynomialOrder, derivativeOrder, segmentSize, gap, out coeffs))
            {
                return false;
            }

            if (!RawSmooth(dataArray, coeffs, derivativeOrder, spacing, smoothEdges))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Replaces dataArray with its derivativeOrder-th derivative (0 to 4, not above
        /// polynomialOrder), estimated by a least-squares polynomial window and scaled by spacing
        /// as RawSmooth describes. End points the full window cannot reach are filled by narrower
        /// windows where possible; any left over are 0.
        /// </summary>
        public static bool Derivative(double[] dataArray, int derivativeOrder, int width, int polynomialOrder, double spacing)
        {
            double[] coeffs = null;
            int segmentSize = 1;
            int gap = 0;

            if (!BasicArrayMath.CalculateSGNorrisCoefficients(width, polynomialOrder, derivativeOrder, segmentSize, gap, out coeffs))
            {
                return false;
            }

            if (!RawSmooth(dataArray, coeffs, derivativeOrder, spacing, true))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same, with segmentSize and gap passed on to CalculateSGNorrisCoefficients, which spreads
        /// each window weight over a block of neighbouring points.
        /// </summary>
        public static bool Derivative(double[] dataArray, int derivativeOrder, int width, int polynomialOrder, int segmentSize, int gap, double spacing)
        {
            double[] coeffs = null;

            if (!BasicArrayMath.CalculateSGNorrisCoefficients(width, polynomialOrder, derivativeOrder, segmentSize, gap, out coeffs))
            {
                return false;
            }

            if (!RawSmooth(dataArray, coeffs, derivativeOrder, spacing, true))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Filters with caller-supplied coefficients and edge smoothing on.
        /// </summary>
        public static bool RawSmooth(double[] dataArray, double[] coefficients, int derivativeOrder, double spacing)
        {
            return RawSmooth(dataArray, coefficients, derivativeOrder, spacing, true);
        }

        /// <summary>
        /// Turns derivativeOrder into the factor 1 / spacing^derivativeOrder, which converts a
        /// per-sample derivative into one per x unit, then runs the filter. Example: spacing 0.5
        /// with the second derivative gives a multiplier of 4. Orders above 4 are refused.
        /// </summary>
        public static bool RawSmooth(double[] dataArray, double[] coefficients, int derivativeOrder, double spacing, bool smoothEdges)
        {
            if (derivativeOrder > 4)
            {
                return false;
            }

            double multiplier = 0;

            if (derivativeOrder == 0)
            {
                multiplier = 1;
            }
            else if (derivativeOrder == 1)
            {
                multiplier = 1.0 / spacing;
            }
            else if (derivativeOrder == 2)
            {
                multiplier = 1.0 / (spacing * spacing);
            }
            else if (derivativeOrder == 3)
            {
                multiplier = 1.0 / (spacing * spacing * spacing);
            }
            else if (derivativeOrder == 4)
            {
                multiplier = 1.0 / (spacing * spacing * spacing * spacing);
            }

            // dataArray is passed by ref to a local parameter; the filter changes the contents of
            // the caller's array and never swaps in a different array.
            if (!ApplySmoothFilterToDataArray(coefficients, multiplier, derivativeOrder, smoothEdges, true, ref dataArray))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Convolves dataArray with the coefficient window, writes each result at the window's
        /// centre, and copies all results back into dataArray. Steps run in order: copy the data,
        /// zero the copy for derivatives, reject data no longer than the window, fill NaN or
        /// infinite points, run the window, patch the ends with narrower windows, copy back. It
        /// calls itself on short end slices with cleanData and smoothEdges false.
        /// </summary>
        private static bool ApplySmoothFilterToDataArray(double[] coefficients, double multiplier, int derivativeOrder, bool smoothEdges, bool cleanData, ref double[] dataArray)
        {
            int width = coefficients.Length;
            // Centre offset in the window: width 7 gives 3, so the first result lands at index 3.
            int halfWidth = (width - 1) / 2;

            // Results go to a separate copy, so each window reads only unsmoothed values and never
            // one already replaced.
            double[] dataCopy = (double[])dataArray.Clone();

            int i = 0;

            // For a derivative, points the window never reaches would otherwise keep raw data
            // values, which mean nothing as a derivative, so they start at 0.
            if (derivativeOrder > 0)
            {
                for (int j = 0; j < dataCopy.Length; j++)
                {
                    dataCopy[j] = 0;
                }
            }

            // The window needs more points than its own length; with equal or fewer the method
            // returns false and dataArray is left as it was.
            if (dataCopy.Length - width <= 0)
            {
                // data way too small


                if (derivativeOrder == 1)
                {
                        double lastValue2 = 0;
                        double lastValue1 = dataArray[0];
                        for (int j = 1; j < dataArray.Length - 1; j++)
                        {
                                if (double.IsNaN(lastValue1) || double.IsInfinity(lastValue1) || double.IsNaN(dataArray[j]) || double.IsInfinity(dataArray[j]) || double.IsNaN(dataArray[j + 1]) || double.IsInfinity(dataArray[j + 1]))
                                {
                                        lastValue1 = dataArray[j];
                                        dataCopy[j] = double.NaN;
                                }
                                else
                                {
                                        lastValue2 = lastValue1;
                                        lastValue1 = dataArray[j];
                                        dataCopy[j] = (dataArray[j + 1] - lastValue2) / 2;
                                }
                        }
                }
                else if (derivativeOrder == 2)
                {
                        double lastValue2 = 0;
                        double lastValue1 = dataArray[0];
                        for (int j = 1; j < dataArray.Length - 1; j++)
                        {
                                if (double.IsNaN(lastValue1) || double.IsInfinity(lastValue1) || double.IsNaN(dataArray[j]) || double.IsInfinity(dataArray[j]) || double.IsNaN(dataArray[j + 1]) || double.IsInfinity(dataArray[j + 1]))
                                {
                                        lastValue1 = dataArray[j];
                                        dataCopy[j] = double.NaN;
                                }
                                else
                                {
                                        lastValue2 = lastValue1;
                                        lastValue1 = dataArray[j];
                                        dataCopy[j] = dataArray[j + 1] - (2 * dataArray[j]) + lastValue2;
                                }
                        }
                }

                return false;
            }

            // Each NaN or infinite point is replaced by searching outward at growing distance
            // widther: two usable neighbours give their average, one usable neighbour gives its
            // value, and running off both ends with nothing found gives 0. Example: [1, NaN, 5]
            // fills index 1 with 3.
            if (cleanData)
            {
                for (int k = 0; k < dataArray.Length; k++)
                {
                    if (double.IsNaN(dataArray[k]) || double.IsInfinity(dataArray[k]))
                    {
                        int widther = 0;

                        bool valueFound = false;

                        while (!valueFound)
                        {
                            int badLeft = 0;
                            int badRight = 0;

                            widther++;

                            // badLeft and badRight: 1 means the search ran off that end, 2 means
                            // the point there is also bad, and 0 means it is usable; with one side
                            // out of range and the other bad, the loop widens again.
                            if (widther > k)
                            {
                                badLeft = 1;
                            }
                            else if (double.IsNaN(dataArray[k - widther]) || double.IsInfinity(dataArray[k - widther]))
                            {
                                badLeft = 2;
                            }

                            if (k + widther >= dataArray.Length)
                            {
                                badRight = 1;
                            }
                            else if (double.IsNaN(dataArray[k + widther]) || double.IsInfinity(dataArray[k + widther]))
                            {
                                badRight = 2;
                            }

                            if (badLeft == 0 && badRight == 0)
                            {
                                // found a range with 2 valid values on either side;

                                valueFound = true;
                                dataCopy[k] = (dataArray[k - widther] + dataArray[k + widther]) / 2;
                            }
                            else if (badLeft == 0)
                            {
                                // looking only to the right, so use the valid value on the left

                                valueFound = true;
                                dataCopy[k] = dataArray[k - widther];
                            }
                            else if (badRight == 0)
                            {
                                // looking only to the left, so use the valid value on the right

                                valueFound = true;
                                dataCopy[k] = dataArray[k + widther];
                            }
                            else if (badLeft == 1 && badRight == 1)
                            {
                                // no valid data on either side at all in entire dataset

                                valueFound = true;
                                dataCopy[k] = 0;
                            }

                        }

                    }
                }

                // The fills are written into dataArray itself, so the caller's array holds no NaN
                // or infinite values after this, and the window below reads the filled values.
                for (i = 0; i < dataArray.Length; i++)
                {
                    if (double.IsNaN(dataArray[i]) || double.IsInfinity(dataArray[i]))
                    {
                        dataArray[i] = dataCopy[i];
                    }
                }
            }

            i = halfWidth;

            // k is the window start and i the centre index where its result goes. There are Length
            // - width + 1 windows: 10 points and width 5 give results at indexes 2 through 7.
            for (int k = 0; k <= dataCopy.Length - width; k++)
            {
                double sum = 0;
                double result;
                for (int j = 0; j < coefficients.Length; j++)
                {
                    double val = dataArray[j + k];
                    // Any bad value in the window makes the whole result NaN; once sum is NaN,
                    // later additions keep it NaN.
                    if (double.IsNaN(val) || double.IsInfinity(val))
                    {
                        sum = double.NaN;
                    }
                    else
                    {
                        sum = sum + val * coefficients[j];
                    }
                }

                result = 0;

                if (double.IsNaN(sum))
                {
                    result = double.NaN;
                }
                else
                {
                    result = sum * multiplier;
                }

                dataCopy[i] = result;

                i = i + 1;
            }




            // Narrower windows of width coefficients.Length - 2, then 2 less on each pass while
            // above 1, each with polynomial order 2, fill the centres the full window could not
            // reach, one step closer to each end per pass. Example: width 7 leaves indexes 0..2
            // unfilled at the start; width 5 fills index 2, width 3 fills index 1, and index 0
            // keeps its copied value.
            if (smoothEdges && coefficients.Length > 3)
            {
                for (int width_reduction = (coefficients.Length - 2); width_reduction > 1; width_reduction -= 2)
                {
                    // Each slice is one point longer than its window, so the recursive call passes
                    // its length check and yields exactly two window results, at indexes
                    // outerReach and outerReach + 1 for an odd width.
                    int reducedWidth = width_reduction + 1;

                    double[] smallerCoeffs = null;

                    // Polynomial order 2 is fixed here, so for third or fourth derivatives
                    // CalculateSGCoefficients refuses and the pass is skipped, leaving those edge
                    // points at 0.
                    if (CalculateSGNorrisCoefficients(width_reduction, 2, derivativeOrder, 1, 0, out smallerCoeffs))
                    {
                        int outerReach = width_reduction / 2;

                        double[] dataArrayEnds = new double[reducedWidth];
                        double[] dataArrayStarts = new double[reducedWidth];

                        // dataArrayEnds receives the first reducedWidth points and dataArrayStarts
                        // the last reducedWidth points.
                        Array.Copy(dataArray, 0, dataArrayEnds, 0, reducedWidth);
                        Array.Copy(dataArray, dataArray.Length - reducedWidth, dataArrayStarts, 0, reducedWidth);

                        ApplySmoothFilterToDataArray(smallerCoeffs, multiplier, derivativeOrder, false, false, ref dataArrayEnds);
                        ApplySmoothFilterToDataArray(smallerCoeffs, multiplier, derivativeOrder, false, false, ref dataArrayStarts);

                        dataCopy[outerReach] = dataArrayEnds[outerReach];
                        // In the slice from the end, index outerReach + 1 corresponds to
                        // dataCopy.Length - outerReach - 1: with 20 points and reduced width 6,
                        // slice index 3 is data index 17.
                        dataCopy[dataCopy.Length - outerReach - 1] = dataArrayStarts[outerReach + 1];
                    }
                }
            }

            // Copies back into the same array object rather than assigning a new one, so callers
            // holding the reference see the result.
            dataCopy.CopyTo(dataArray, 0);

            return true;
        }

        /// <summary>
        /// Builds the filter window: least-squares weights from CalculateSGCoefficients, each
        /// spread evenly over segmentSize adjacent slots with gap zero slots between the blocks.
        /// With segmentSize 1 and gap 0 the result is just the width plain weights. segmentSize
        /// must be odd.
        /// </summary>
        public static bool CalculateSGNorrisCoefficients(int width, int polynomialOrder, int derivativeOrder, int segmentSize, int gap, out double[] coefficients)
        {
            coefficients = null;

            if (segmentSize % 2 == 0)
            {
                return false;
            }

            if (derivativeOrder == 0 || derivativeOrder == 1)
            {
                // For derivative orders 0 and 1 with both a gap and a multi-point segment, gap is
                // first forced odd and then turned into the count of empty slots between blocks.
                // Example: gap 6 with segmentSize 3 becomes 7, then (7 - 3) / 2 = 2.
                if (gap != 0 && segmentSize != 1)
                {
                    int ngap = gap / 2;
                    if (gap == ngap * 2)
                    {
                        gap += 1;
                    }

                    gap = (gap - segmentSize) / 2;
                }
            }

            // cn has exactly width slots, meeting the length precondition of
            // CalculateSGCoefficients.
            double[] cn = new double[width];

            if (!CalculateSGCoefficients(width, polynomialOrder, derivativeOrder, ref cn))
            {
                return false;
            }

            // Example: width 5, segmentSize 3 and gap 2 give (5 - 1) * 5 + 3 = 23 slots, and each
            // weight is divided by intSum = 3 * 5 = 15 before it is spread.
            int totalWidth = (width - 1) * (gap + segmentSize) + segmentSize;
            int intSum = segmentSize * (gap + segmentSize);
            double div = 1.0 / intSum;

            coefficients = new double[totalWidth];

            int k = 0;

            // k walks the output: segmentSize filled slots per weight, then gap slots left at
            // zero.
            foreach (double cv in cn)
            {
                double t = cv * div;

                for (int i = 0; i < segmentSize; i++)
                {
                    coefficients[k] += t;
                    k++;
                }

                k += gap;
            }

            // don't compute derivatives with insufficient width

            if (derivativeOrder > polynomialOrder || derivativeOrder > 4)
            {
                for (int i = 0; i < coefficients.Length; i++)
                {
                    coefficients[k] = 0;
                }
            }

            return true;
        }

        /// <summary>
        /// Fills coefficients[0..width-1] with least-squares weights that, applied to width equally
        /// spaced samples, give the value (derivativeOrder 0) or a derivative of the fitted
        /// polynomial at the window's reference point 0. The weights come from row derivativeOrder
        /// of (JᵀJ)⁻¹Jᵀ, where J holds the powers of each sample position, computed through
        /// MatrixTools.
        /// </summary>
        public static bool CalculateSGCoefficients(int width, int polynomialOrder, int derivativeOrder, ref double[] coefficients)
        {
            // Preconditions, each returning false: the array must hold width values,
            // derivativeOrder must be 0 to 4 and not above polynomialOrder, polynomialOrder must
            // be 1 to 6, and width must lie from polynomialOrder + 1 to 60.
            if (width > coefficients.Length)
            {
                return false;
            }

            if (derivativeOrder < 0 || derivativeOrder > polynomialOrder || derivativeOrder > 4)
            {
                return false;
            }

            if (width < polynomialOrder + 1)
            {
                return false;
            }

            if (polynomialOrder < 1 || polynomialOrder > 6)
            {
                return false;
            }

            if (width > 60)
            {
                return false;
            }

            double[,] _J = new double[width, polynomialOrder + 1];

            int halfStartNeg = 0;

            // Positions run from halfStartNeg to halfEndPos: width 5 gives -2..2, centred on 0;
            // width 4 gives -2..1, so reference point 0 sits at index 2, right of the window's
            // middle.
            if (width % 2 == 0)
            {
                halfStartNeg = (0 - width) / 2;
            }
            else
            {
                halfStartNeg = (1 - width) / 2;
            }

            int halfEndPos = (width - 1) / 2;

            double powVal = 0;

            double baseVal = halfStartNeg;
            
            for (int i = halfStartNeg; i <= halfEndPos; i++)
            {
                powVal = 1;

                // Row i of J is 1, x, x², ... up to polynomialOrder for the position x held in
                // baseVal.
                for (int j = 0; j < polynomialOrder + 1; j++)
                {
                    _J[i - halfStartNeg, j] = powVal;
                    powVal = powVal * baseVal;
                }

                baseVal++;
            }

            double[,] _JT = null;
            if (!MatrixTools.MtxTranspose(_J, out _JT))
            {
                return false;
            }

            double[,] _JTJ = null;
            if (!MatrixTools.MtxMultiply(_JT, _J, out _JTJ))
            {
                return false;
            }


            double[,] _JTJInverse = null;
            if (!MatrixTools.MtxSquareInverse(_JTJ, out _JTJInverse))
            {
                return false;
            }

            double[,] _coeffMatrix = null;
            // Row d of this matrix gives the d-th polynomial coefficient as a weighted sum of the
            // samples.
            if (!MatrixTools.MtxMultiply(_JTJInverse, _JT, out _coeffMatrix))
            {
                return false;
            }

            // The d-th derivative of the polynomial at 0 is d! times its d-th coefficient, hence
            // the factors 1, 1, 2, 6 and 24. Example: width 5 and order 2 give row 0 weights of
            // -3, 12, 17, 12, -3, each over 35.
            for (int i = 0; i < width; i++)
            {
                switch (derivativeOrder)
                {
                    case 0:
                        coefficients[i] = _coeffMatrix[0, i];
                        break;
                    case 1:
                        if (_coeffMatrix.GetLength(0) < 2)
                        {
                            return false;
                        }
                        coefficients[i] = _coeffMatrix[1, i] * 1;
                        break;
                    case 2:
                        if (_coeffMatrix.GetLength(0) < 3)
                        {
                            return false;
                        }
                        coefficients[i] = _coeffMatrix[2, i] * 2;
                        break;
                    case 3:
                        if (_coeffMatrix.GetLength(0) < 4)
                        {
                            return false;
                        }
                        coefficients[i] = _coeffMatrix[3, i] * 6;
                        break;
                    case 4:
                        if (_coeffMatrix.GetLength(0) < 5)
                        {
                            return false;
                        }
                        coefficients[i] = _coeffMatrix[4, i] * 24;
                        break;
                    default:
                        return false;
                }
            }

            return true;
        }



        /// <summary>
        /// Whole-array dot product through the range overload; the lengths must match because the
        /// two spans must be equal.
        /// </summary>
        public static bool DotProduct(double[] leftArray, double[] rightArray, out double dotProduct)
        {
            return DotProduct(leftArray, 0, leftArray.Length - 1, rightArray, 0, rightArray.Length - 1, out dotProduct);
        }

        /// <summary>
        /// Sums LeftArray[LeftStart + i] * RightArray[RightStart + i] over two equal-length
        /// inclusive spans; each index pair may be reversed. Example: [1,2,3] and [4,5,6] give 32.
        /// </summary>
        public static bool DotProduct(double[] LeftArray, int LeftStart, int LeftEnd, double[] RightArray, int RightStart, int RightEnd, out double DotProduct)
        {
            bool Success = false;
            int i = 0;
            int NumElements = 0;

            DotProduct = 0;

            if (LeftArray == null || RightArray == null)
            {
                return false;
            }

            int LeftElements = LeftArray.GetLength(0);
            int RightElements = RightArray.GetLength(0);

            // Comparing absolute spans before ordering lets reversed index pairs still match.
            if (LeftStart >= 0 && LeftEnd >= 0 && LeftStart < LeftElements && LeftEnd < LeftElements && RightStart >= 0 && RightEnd >= 0 && RightStart < RightElements && RightEnd < RightElements && Math.Abs(LeftStart - LeftEnd) == Math.Abs(RightStart - RightEnd))
            {

                if (LeftStart > LeftEnd)
                {
                    int TempIndex = LeftStart;
                    LeftStart = LeftEnd; LeftEnd = TempIndex;
                }

                if (RightStart > RightEnd)
                {
                    int TempIndex = RightStart;
                    RightStart = RightEnd; RightEnd = TempIndex;
                }

                NumElements = LeftEnd - LeftStart + 1;

                for (i = 0; i < NumElements; i++)
                {
                    DotProduct = DotProduct + LeftArray[LeftStart + i] * RightArray[RightStart + i];
                }

                Success = true;
            }

            return Success;

        }





        /// <summary>
        /// Least-squares factor F that best fits DataArray1 ≈ F * DataArray2 over two equal spans,
        /// computed as Sum / Sum2. Option 0 first removes each span's mean; Option 2 uses central
        /// differences (next point minus previous point) so constant offsets cancel; any other
        /// Option uses raw values with zero averages. Example: data1 exactly twice data2 gives 2
        /// under every option.
        /// </summary>
        public static bool ScaleFactor(int Start1, int End1, double[] DataArray1, int Start2, int End2, double[] DataArray2, int Option, out double Factor)
        {
            bool Success = true;
            double Sum = 0;
            double Sum2 = 0;

            double Average1 = 0;
            double Average2 = 0;
            double Diff1 = 0;
            double Diff2 = 0;

            Factor = 0;

            if (DataArray1 == null || DataArray2 == null)
            {
                return false;
            }

            BasicMathTools.OrderValues(ref Start1, ref End1);
            BasicMathTools.OrderValues(ref Start2, ref End2);

            int NumElements1 = DataArray1.GetLength(0);
            int NumElements2 = DataArray2.GetLength(0);

            // Each check only clears Success and execution continues, so every condition is tested
            // before the single guarded computation below.
            if (End1 - Start1 != End2 - Start2)
            {
                Success = false;
            }

            if (End1 < 0 || Start1 < 0 || End2 < 0 || Start2 < 0)
            {
                Success = false;
            }


            if (End1 >= NumElements1 || Start1 >= NumElements1 || End2 >= NumElements2 || Start2 >= NumElements2)
            {
                Success = false;
            }

            if (Option == 0) // Subtract each dataset by their respective average and set average = 0?
            {
                if (Success)
                {
                    Success = Mean(DataArray1, Start1, End1, out Average1);
                }
                if (Success)
                {
                    Success = Mean(DataArray2, Start2, End2, out Average2);
                }
            }

            if (Success)
            {
                int j = Start1;
                int k = Start2;

                // Central differences need a neighbour on each side: a start at 0 moves both spans
                // in by one, and an end at the last index pulls both ends in by one, keeping the
                // spans aligned.
                if (Option == 2)
                {
                    if (j == 0 || k == 0)
                    {
                        j++;
                        k++;
                    }

                    if (End1 + 1 >= NumElements1 || End2 + 1 >= NumElements2)
                    {
                        End1--;
                        End2--;
                    }

                    while (j <= End1)
                    {

                        // A pair is skipped if BasicMathTools.IsNaN flags any of the four
                        // neighbours, so NaN gaps lower the count instead of spreading NaN into
                        // the sums.
                        if (!BasicMathTools.IsNaN(DataArray1[j - 1]) && !BasicMathTools.IsNaN(DataArray1[j + 1]) && !BasicMathTools.IsNaN(DataArray2[k - 1]) && !BasicMathTools.IsNaN(DataArray2[k + 1]))
                        {
                            Diff1 = DataArray1[j + 1] - DataArray1[j - 1];
                            Diff2 = DataArray2[k + 1] - DataArray2[k - 1];

                            Sum = Sum + (Diff1) * (Diff2);
                            Sum2 = Sum2 + (Diff2) * (Diff2);
                        }


                        j++;
                        k++;
                    }
                }
                else
                {
                    while (j <= End1)
                    {

                        if (!BasicMathTools.IsNaN(DataArray1[j]) && !BasicMathTools.IsNaN(DataArray2[k]))
                        {
                            Diff1 = DataArray1[j] - Average1;
                            Diff2 = DataArray2[k] - Average2;

                            Sum = Sum + (Diff1) * (Diff2);
                            Sum2 = Sum2 + (Diff2) * (Diff2);
                        }


                        j++;
                        k++;
                    }

                }
                if (BasicMathTools.IsZero(Sum2)) { Sum2 = 1; } // Avoid division by 0

                // When Sum2 was reset to 1, every Diff2 was at or near zero, so Sum is too and
                // Factor comes out at or near 0, as it also does when every pair was skipped.
                Factor = Sum / Sum2;
            }

            return Success;

        }

        /// <summary>
        /// Mean-centred form, Option 0.
        /// </summary>
        public static bool ScaleFactor(int Start1, int End1, double[] DataArray1, int Start2, int End2, double[] DataArray2, out double Factor)
        {
            int Option = 0;

            return ScaleFactor(Start1, End1, DataArray1, Start2, End2, DataArray2, Option, out Factor);
        }

        /// <summary>
        /// Whole-array wrapper; a null array returns false with ClipNeeded false.
        /// </summary>
        public static bool ClipArray(double[] DataArray, double ClipValue, bool PeaksUp, out bool ClipNeeded)
        {
            bool Success = false;
            ClipNeeded = false;

            if (DataArray != null)
            {
                int NumElements = DataArray.GetLength(0);

                Success = ClipArray(DataArray, 0, NumElements - 1, ClipValue, PeaksUp, out ClipNeeded);
            }

            return Success;

        }

        /// <summary>
        /// Marks values beyond ClipValue as NaN in place: above it when PeaksUp, below it
        /// otherwise. ClipNeeded reports whether any value changed, and existing NaN values never
        /// compare true, so they stay as they are. Example: [1,5,2] with ClipValue 3 and PeaksUp
        /// gives [1,NaN,2].
        /// </summary>
        public static bool ClipArray(double[] DataArray, int StartIndex, int EndIndex, double ClipValue, bool PeaksUp, out bool ClipNeeded)
        {
            bool Success = false;
            int i = 0;

            ClipNeeded = false;

            if (DataArray == null)
            {
                return false;
            }

            int NumElements = DataArray.GetLength(0);

            if (StartIndex >= 0 && EndIndex >= 0 && StartIndex < NumElements && EndIndex < NumElements)
            {
                if (StartIndex > EndIndex)
                {
                    int tempIndex = StartIndex;
                    StartIndex = EndIndex; EndIndex = tempIndex;
                }

                if (PeaksUp)
                {
                    for (i = StartIndex; i <= EndIndex; i++)
                    {
                        if (DataArray[i] > ClipValue)
                        {
                            ClipNeeded = true;
                            DataArray[i] = Double.NaN;
                        }
                    }
                }
                else
                {
                    for (i = StartIndex; i <= EndIndex; i++)
                    {
                        if (DataArray[i] < ClipValue)
                        {
                            ClipNeeded = true;
                            DataArray[i] = Double.NaN;
                        }
                    }
                }

                Success = true;
            }
            return Success;
        }


        /// <summary>
        /// Whole-array wrapper; an empty array returns false.
        /// </summary>
        public static bool Normalize(double[] DataArray, double HighValue, double LowValue, bool PeaksUp)
        {
            bool Success = false;

            if (DataArray != null)
            {
                if (DataArray.GetLength(0) > 0)
                {
                    Success = Normalize(DataArray, 0, DataArray.GetLength(0) - 1, HighValue, LowValue, PeaksUp);
                }
            }

            return Success;

        }

        /// <summary>
        /// Works out a linear map from the minimum and maximum of the chosen range, then applies it
        /// to every element of the array, not just that range. With a numeric LowValue, PeaksUp
        /// maps the max to HighValue and the min to LowValue, and peaks down maps the min to
        /// HighValue and the max to LowValue. Example: [2,4,6], HighValue 1, LowValue 0 and PeaksUp
        /// give slope 0.25, intercept -0.5 and [0,0.5,1].
        /// </summary>
        public static bool Normalize(double[] DataArray, int StartIndex, int EndIndex, double HighValue, double LowValue, bool PeaksUp)
        {
            bool Success = false;
            double MinValue = 0;
            double MaxValue = 0;

            int MinPosition = 0;
            int MaxPosition = 0;

            double ValueSlope = 0;
            double ValueIntercept = 0;

            int i = 0;

            if (DataArray == null)
            {
                return false;
            }

            int NumElements = DataArray.GetLength(0);

            // Out-of-range indexes are clamped into the array rather than rejected.
            if (StartIndex < 0) { StartIndex = 0; }
            if (EndIndex < 0) { EndIndex = 0; }
            if (StartIndex >= NumElements) { StartIndex = NumElements - 1; }
            if (EndIndex >= NumElements) { EndIndex = NumElements - 1; }

            // A range collapsed onto the first or the last element is widened to the whole array,
            // so a call with both indexes 0 normalizes over everything.
            if (StartIndex == 0 && EndIndex == 0) { EndIndex = NumElements - 1; }
            if (StartIndex == (NumElements - 1) && EndIndex == (NumElements - 1)) { StartIndex = 0; }

            // After clamping, the indexes are always below NumElements, so this test only catches
            // an empty array.
            if (NumElements > StartIndex && NumElements > EndIndex && NumElements > 0)
            {
                if (StartIndex > EndIndex)
                {
                    int tempIndex = StartIndex;
                    StartIndex = EndIndex; EndIndex = tempIndex;
                }

                Success = MinMax(DataArray, StartIndex, EndIndex, out MinValue, out MaxValue, out MinPosition, out MaxPosition);

                if (Success)
                {

                    // A NaN LowValue selects scale-to-HighValue mode: with a positive maximum the
                    // data is scaled through zero so the maximum becomes HighValue, e.g. max 4
                    // with HighValue 1 gives slope 0.25; with no positive values the minimum goes
                    // to 0 and the maximum to HighValue.
                    if (Double.IsNaN(LowValue))
                    {
                        if (MaxValue <= 0)
                        {
                            if (MaxValue == MinValue)
                            {
                                ValueSlope = 0;
                                ValueIntercept = HighValue;
                            }
                            else
                            {
                                ValueSlope = HighValue / (MaxValue - MinValue);
                                ValueIntercept = -MinValue * ValueSlope;
                            }
                        }
                        else
                        {
                            ValueSlope = HighValue / MaxValue;
                            ValueIntercept = 0;
                        }
                    }
                    else
                    {
                        // A flat range gives slope 0, so every element becomes HighValue.
                        if (MaxValue == MinValue)
                        {
                            ValueSlope = 0;
                            ValueIntercept = HighValue;
                        }
                        else if (PeaksUp)
                        {
                            ValueSlope = (HighValue - LowValue) / (MaxValue - MinValue);
                            ValueIntercept = HighValue - ValueSlope * (MaxValue);
                        }
                        else // peaks down
                        {
                            ValueSlope = (HighValue - LowValue) / (MinValue - MaxValue);
                            ValueIntercept = HighValue - ValueSlope * (MinValue);
                        }
                    }

                    for (i = 0; i < NumElements; i++)
                    {
                        DataArray[i] = DataArray[i] * ValueSlope + ValueIntercept;
                    }
                }

            }

            return Success;
        }

        /// <summary>
        /// Fits a polynomial in centred x: subtracts the mean of XDataArray (returned as
        /// XMidPointScale) and fits Y against the shifted values, so the coefficients apply to x -
        /// XMidPointScale and XAverage is the average of the shifted values. The order checks here
        /// count raw entries and are made again by the main overload on the shifted data. True with
        /// LSCoefficients null means no fit was made.
        /// </summary>
        public static bool PolynomialLeastSquares(double[] XDataArray, double[] YDataArray, int PolynomialOrder, bool ThruZero, bool IncludeZero, bool DegradeLSArray, bool CorrAboutMean, out double XAverage, out double XMidPointScale, out double[] LSCoefficients, out double SqCorrCoefficient, out double RMSError)
        {
            int k = 0;

            XAverage = 0;
            XMidPointScale = 0;
            SqCorrCoefficient = 0;
            RMSError = 0;
            LSCoefficients = null;

            if (XDataArray == null || YDataArray == null)
            {
                return false;
            }

            int YNumElements = YDataArray.GetLength(0);
            int XNumElements = XDataArray.GetLength(0);

            if (YNumElements != XNumElements)
            {
                return false;
            }


            // An X array of only zeros cannot define a slope; with DegradeLSArray the fit becomes
            // a constant, the mean of Y (or 0 when ThruZero), stored as two coefficients whose
            // second is 0. Without it the method returns true and LSCoefficients stays null.
            bool allZero = true;
            int numNonZero = 0;
            for (int i = 0; i < XNumElements; i++)
            {
                if (XDataArray[i] != 0)
                {
                    allZero = false;
                    numNonZero++;
                }
            }

            if (allZero)
            {
                if (DegradeLSArray)
                {
                    LSCoefficients = new double[2];

                    if (ThruZero)
                    {
                        LSCoefficients[0] = 0;
                        LSCoefficients[1] = 0;
                    }
                    else
                    {
                        LSCoefficients[0] = 0;
                        for (int i = 0; i < XNumElements; i++)
                        {
                            LSCoefficients[0] += YDataArray[i];
                        }

                        if (XNumElements > 0)
                        {
                            LSCoefficients[0] /= (XNumElements);
                        }

                        LSCoefficients[1] = 0;
                    }

                    return true;
                }
                else
                {
                    return true;
                }
            }

            // Too few points for the requested order: DegradeLSArray lowers the order to points -
            // 1; a single point with non-zero x becomes a line through the origin, and a single
            // point at x 0 gives zero coefficients.
            if ((ThruZero == false) && ((PolynomialOrder + 1) > YNumElements))
            {
                if (DegradeLSArray)
                {
                    PolynomialOrder = YNumElements - 1;

                    if (PolynomialOrder == 0)
                    {
                        if (XDataArray[0] == 0)
                        {
                            LSCoefficients = new double[2];

                            LSCoefficients[0] = 0;
                            LSCoefficients[1] = 0;

                            return true;
                        }
                        else
                        {
                            PolynomialOrder = 1;
                            ThruZero = true;
                        }
                    }
                }
                else
                {
                    return true;
                }
            }

            // Through zero, the order can be at most the number of non-zero x values.
            if (ThruZero == true && PolynomialOrder > numNonZero)
            {
                if (DegradeLSArray && numNonZero > 0)
                {
                    PolynomialOrder = numNonZero;
                }
                else
                {
                    return true;
                }
            }

            //---------------------------------------------------------------

            double[] AdjustedXs = new double[XNumElements];



            // Example: x values 10, 20 and 30 give XMidPointScale 20 and shifted values -10, 0 and
            // 10.
            for (k = 0; k < XNumElements; k++)
            {
                XMidPointScale += XDataArray[k];
            }

            if (XNumElements > 0)
            {
                XMidPointScale /= XNumElements;
            }

            for (k = 0; k < XNumElements; k++)
            {
                AdjustedXs[k] = XDataArray[k] - XMidPointScale;
            }

            //---------------------------------------------------------------


            bool Success = PolynomialLeastSquares(AdjustedXs, YDataArray, PolynomialOrder, ThruZero, IncludeZero, 1, false, DegradeLSArray, CorrAboutMean, out XAverage, out LSCoefficients, out SqCorrCoefficient, out RMSError);

            AdjustedXs = null;

            return Success;


        }

        /// <summary>
        /// Least-squares polynomial fit of Y on X with coefficients in ascending powers, so
        /// LSCoefficients[1] multiplies x. Pairs with NaN in either array are left out. ThruZero
        /// forces the constant to 0, IncludeZero adds (0, 0) as an extra point, and Multiplicity
        /// above 1 treats runs of near-equal x as repeats of one x when limiting the order.
        /// DegradeLSArray lowers the order instead of giving up; true with LSCoefficients null
        /// means no fit.
        /// </summary>
        public static bool PolynomialLeastSquares(double[] XDataArray, double[] YDataArray, int PolynomialOrder, bool ThruZero, bool IncludeZero, int Multiplicity, bool ReqFullMultiple, bool DegradeLSArray, bool CorrAboutMean, out double XAverage, out double[] LSCoefficients, out double SqCorrCoefficient, out double RMSError)
        {
            bool Success = false;
            int i = 0;
            int j = 0;

            XAverage = 0;
            LSCoefficients = null;
            SqCorrCoefficient = 0;
            RMSError = 0;

            if (XDataArray == null || YDataArray == null)
            {
                return false;
            }

            int YNumElements = YDataArray.GetLength(0);
            int XNumElements = XDataArray.GetLength(0);

            if (YNumElements != XNumElements)
            {
                return false;
            }






            int Xnumberof = 0;
            int Xnumberm = 0;
            // Multiplicity path, first step: an insertion sort puts X in ascending order with NaN
            // entries moved to the end, swapping Y alongside so the pairs stay together. This
            // reorders the caller's arrays.
            if (Multiplicity > 1)
            {
                double tempd;
                int n;
                double average;
                double mn;
                bool allmatch;

                for (i = 1; i < XNumElements; i++)
                {
                    int xj = i;

                    while (xj > 0)
                    {
                        // A NaN at xj stops its move, while a NaN at xj - 1 is always swapped
                        // past, which drives every NaN toward the end.
                        if (Double.IsNaN(XDataArray[xj]) && Double.IsNaN(XDataArray[xj - 1])) { xj = 0; }
                        if (Double.IsNaN(XDataArray[xj])) { xj = 0; }

                        if (xj > 0 && (Double.IsNaN(XDataArray[xj - 1]) || XDataArray[xj] < XDataArray[xj - 1]))
                        {
                            tempd = XDataArray[xj];
                            XDataArray[xj] = XDataArray[xj - 1];
                            XDataArray[xj - 1] = tempd;

                            tempd = YDataArray[xj];
                            YDataArray[xj] = YDataArray[xj - 1];
                            YDataArray[xj - 1] = tempd;

                            xj--;
                        }
                        else
                        {
                            xj = 0;
                        }
                    }
                }

                n = 0;

                // n counts the non-NaN x values, which the sort has moved to the front.
                for (i = 0; i < XNumElements; i++)
                {
                    if (Double.IsNaN(XDataArray[i]))
                    {
                        break;
                    }
                    else
                    {
                        n++;
                    }
                }

                mn = 0;

                if (n > 1)
                {
                    // mn is the mean spacing of the sorted x; values within 0.2 * mn of a group's
                    // average count as one x. Example: x 1.0, 1.01, 2.0, 2.02 gives mn 0.34 and
                    // tolerance 0.068, so Multiplicity 2 forms two groups.
                    mn = (XDataArray[n - 1] - XDataArray[0]) / (n - 1);

                    // With fewer points than one full group, a spacing smaller than 10% of the
                    // first x's magnitude is raised to that value, so the tolerance tracks the
                    // size of the x values.
                    if (n < Multiplicity)
                    {
                        double delta = 0.1 * Math.Abs(XDataArray[0]);
                        if (mn < delta)
                        {
                            if (XDataArray[0] != 0)
                            {
                                mn = delta;
                            }
                            else
                            {
                                mn = 0.05;
                            }
                        }
                    }
                }



                i = 0;

                // Groups are taken left to right: try currentMultiplicity values, and if they do
                // not all match, shrink the group by one until it matches or reaches a single
                // value. Xnumberof counts groups (distinct x) and Xnumberm counts those whose x is
                // non-zero.
                while (i < n)
                {
                    Xnumberof++;

                    int currentMultiplicity = Multiplicity;

                    if (i + currentMultiplicity > n)
                    {
                        currentMultiplicity = n - i;
                    }

                    bool Found = false;

                    while (!Found)
                    {
                        average = 0;
                        for (j = 0; j < currentMultiplicity; j++)
                        {
                            average = average + XDataArray[i + j];
                        }

                        average = average / currentMultiplicity;

                        allmatch = true;

                        for (j = 0; j < currentMultiplicity; j++)
                        {
                            if (Math.Abs(XDataArray[i + j] - average) > 0.2 * mn)
                            {
                                allmatch = false;
                            }
                        }

                        if (allmatch)
                        {
                            // With ReqFullMultiple, a group that matched only at reduced size is
                            // not counted as a distinct x.
                            if (ReqFullMultiple)
                            {
                                if (currentMultiplicity == Multiplicity)
                                {
                                    if (average != 0)
                                    {
                                        Xnumberm++;
                                    }
                                }
                                else
                                {
                                    Xnumberof -= 1;
                                }
                            }
                            else
                            {
                                if (average != 0)
                                {
                                    Xnumberm++;
                                }
                            }

                            Found = true;

                            i = i + currentMultiplicity;
                        }
                        else
                        {
                            currentMultiplicity--;

                            // A lone value counts as its own distinct x.
                            if (currentMultiplicity <= 1)
                            {
                                if (XDataArray[i] != 0)
                                {
                                    Xnumberm++;
                                }

                                Found = true;
                                i++;
                            }
                        }
                    }
                }
            }






            // Pairs with NaN in X or Y are excluded by setting Y to NaN, the one marker the
            // matrix-building loop tests; this writes into the caller's YDataArray. zeroCount
            // counts these excluded pairs, not zero x values.
            int zeroCount = 0;
            for (i = 0; i < XNumElements; i++)
            {
                if (Double.IsNaN(XDataArray[i]) || Double.IsNaN(YDataArray[i]))
                {
                    zeroCount++;
                    if (!Double.IsNaN(YDataArray[i]))
                    {
                        YDataArray[i] = Double.NaN;
                    }
                }
                else
                {
                    XAverage = XAverage + XDataArray[i];
                }
            }


            // XnumberNonZero is the number of usable pairs; it sizes the design matrix and divides
            // XAverage and RMSError.
            int XnumberNonZero = XNumElements - zeroCount;

            // Without Multiplicity, every usable pair counts as a distinct x.
            if (Multiplicity <= 1)
            {
                Xnumberof = XnumberNonZero;
            }

            if (XnumberNonZero > 0)
            {
                XAverage = XAverage / (XnumberNonZero);
            }

            // numNonZero counts non-NaN x values other than 0; it limits the order of fits through
            // zero.
            bool isZero = true;
            int numNonZero = 0;
            for (i = 0; i < XNumElements; i++)
            {
                if (!Double.IsNaN(XDataArray[i]) && XDataArray[i] != 0)
                {
                    isZero = false;
                    numNonZero++;
                }
            }

            if (Multiplicity <= 1)
            {
                Xnumberm = numNonZero;
            }

            // All usable x equal to 0: the same constant-fit fallback as the centring overload,
            // averaging only non-NaN Y.
            if (isZero)
            {
                if (DegradeLSArray)
                {
                    LSCoefficients = new double[2];

                    if (ThruZero)
                    {
                        LSCoefficients[0] = 0;
                        LSCoefficients[1] = 0;
                    }
                    else
                    {
                        LSCoefficients[0] = 0;
                        for (i = 0; i < XNumElements; i++)
                        {
                            if (!Double.IsNaN(YDataArray[i]))
                            {
                                LSCoefficients[0] += YDataArray[i];
                            }
                        }

                        if (XnumberNonZero > 0)
                        {
                            LSCoefficients[0] /= (XnumberNonZero);
                        }

                        LSCoefficients[1] = 0;
                    }

                    return (true);
                }
                else
                {
                    return (true);
                }
            }

            // Order limits: through zero or with the added origin point, the order may not exceed
            // the count of distinct non-zero x; otherwise order + 1 may not exceed the count of
            // distinct x. Example: three distinct x allow at most a quadratic, and DegradeLSArray
            // lowers a cubic request to 2.
            if (ThruZero || IncludeZero)
            {
                if (PolynomialOrder > Xnumberm)
                {
                    if (DegradeLSArray && Xnumberm > 0)
                    {
                        PolynomialOrder = Xnumberm;
                    }
                    else
                    {
                        return (true);
                    }
                }
            }
            else if ((PolynomialOrder + 1) > Xnumberof)
            {
                if (DegradeLSArray)
                {
                    PolynomialOrder = Xnumberof - 1;

                    // Degrading to order 0 would fit a constant to one distinct x; a line through
                    // the origin is fitted instead.
                    if (PolynomialOrder == 0)
                    {
                        PolynomialOrder = 1;
                        ThruZero = true;
                    }
                }
                else
                {
                    return (true);
                }
            }

            double[,] MtxBase = null;
            double[,] MtxCorr = null;

            // Design matrix rows are [1, x, x², ...] for each usable pair, with Y in the single
            // column of MtxCorr; IncludeZero reserves one more row.
            if (!IncludeZero)
            {
                MtxBase = new double[XnumberNonZero, PolynomialOrder + 1];
                MtxCorr = new double[XnumberNonZero, 1];
            }
            else
            {
                MtxBase = new double[XnumberNonZero + 1, PolynomialOrder + 1];
                MtxCorr = new double[XnumberNonZero + 1, 1];
            }

            int BaseCount = 0;
            // BaseCount advances only for usable pairs, so rows are packed without gaps.
            for (i = 0; i < YNumElements; i++)
            {
                if (!Double.IsNaN(YDataArray[i]))
                {
                    MtxCorr[BaseCount, 0] = YDataArray[i];
                    for (j = 0; j <= PolynomialOrder; j++)
                    {
                        if (j == 0)
                        {
                            MtxBase[BaseCount, 0] = 1;
                        }
                        else
                        {
                            MtxBase[BaseCount, j] = MtxBase[BaseCount, j - 1] * XDataArray[i];
                        }
                    }

                    BaseCount++;
                }
            }

            // The extra row is x = 0, y = 0: every power of zero is 0 except the leading 1.
            if (IncludeZero == true)
            {
                MtxCorr[XnumberNonZero, 0] = 0;
                for (j = 0; j <= PolynomialOrder; j++)
                {
                    if (j == 0)
                    {
                        MtxBase[XnumberNonZero, 0] = 1;
                    }
                    else
                    {
                        MtxBase[XnumberNonZero, j] = 0;
                    }
                }
            }

            double[,] MtxXInv = null;

            // Through zero, MtxDeleteColumns drops the constant column before solving and a 0
            // coefficient is put back in front afterwards, so LSCoefficients always starts with
            // the constant term.
            if (ThruZero)
            {
                double[,] TempMtx;
                Success = MatrixTools.MtxDeleteColumns(MtxBase, 0, 0, out TempMtx);

                Success = Success && MatrixTools.PreInverse(TempMtx, out MtxXInv);

                TempMtx = null;
            }
            else
            {
                // The matrix from MatrixTools.PreInverse, multiplied by the Y column below, gives
                // the coefficient column.
                Success = MatrixTools.PreInverse(MtxBase, out MtxXInv);
            }

            double[,] MtxLSCoef = null;
            if (Success)
            {
                Success = MatrixTools.MtxMultiply(MtxXInv, MtxCorr, out MtxLSCoef);
            }

            MtxXInv = null;

            double[,] MtxShortLSCoef = null;

            if (Success && ThruZero == true)
            {
                double[,] NewVal = new double[1, 1];
                NewVal[0, 0] = 0;
                Success = MatrixTools.MtxInsertRows(MtxLSCoef, NewVal, 0, out MtxShortLSCoef);
            }

            if (Success && ThruZero == true)
            {
                // n includes the inserted leading 0, one more than the number of solved
                // coefficients.
                int n = MtxShortLSCoef.GetLength(0);
                LSCoefficients = new double[n];
                for (i = 0; i < n; i++)
                {
                    LSCoefficients[i] = MtxShortLSCoef[i, 0];
                }

                MtxShortLSCoef = null;
            }
            else if (Success)
            {
                int n = MtxLSCoef.GetLength(0);
                LSCoefficients = new double[n];
                for (i = 0; i < n; i++)
                {
                    LSCoefficients[i] = MtxLSCoef[i, 0];
                }
            }

            if (Success)
            {
                double[,] MtxCorrResult = null;

                // Fitted values at each row; they feed both the correlation and the RMS error.
                Success = MatrixTools.MtxMultiply(MtxBase, LSCoefficients, out MtxCorrResult);

                double MeanY = 0;
                double MeanD = 0;

                // Only a plain fit is measured about the means; otherwise MeanY and MeanD stay 0
                // and the sums are taken about zero.
                if (CorrAboutMean && !ThruZero && !IncludeZero)
                {
                    int nE = MtxCorr.GetLength(0);
                    for (int k = 0; k < nE; k++)
                    {
                        MeanY += MtxCorrResult[k, 0];
                        MeanD += MtxCorr[k, 0];
                    }

                    if (nE > 0)
                    {
                        MeanY /= (nE);
                        MeanD /= (nE);
                    }
                }

                RMSError = 0;

                double SumYY = 0;
                double SumDY = 0;
                double SumDD = 0;

                // The loop stops at XnumberNonZero, so the added origin row never enters the
                // statistics.
                for (i = 0; i < XnumberNonZero; i++)
                {
                    SumYY += (MtxCorrResult[i, 0] - MeanY) * (MtxCorrResult[i, 0] - MeanY);
                    SumDY += (MtxCorrResult[i, 0] - MeanY) * (MtxCorr[i, 0] - MeanD);
                    SumDD += (MtxCorr[i, 0] - MeanD) * (MtxCorr[i, 0] - MeanD);

                    RMSError = RMSError + (MtxCorrResult[i, 0] - MtxCorr[i, 0]) * (MtxCorrResult[i, 0] - MtxCorr[i, 0]);
                }

                // SqCorrCoefficient is the squared correlation of fitted and measured values; when
                // neither has any spread the fit counts as perfect (1), and when only one has none
                // it stays 0.
                if (SumYY > 0 && SumDD > 0)
                {
                    SqCorrCoefficient = (SumDY * SumDY) / (SumYY * SumDD);
                }
                else if (SumYY == 0 && SumDD == 0)
                {
                    SqCorrCoefficient = 1;
                }

                if (XnumberNonZero > 0)
                {
                    // RMSError is the root mean squared residual: residuals 1 and -1 over two
                    // points give 1.
                    RMSError = Math.Sqrt(RMSError / (XnumberNonZero));
                }

                MtxCorrResult = null;
            }

            MtxShortLSCoef = null;
            MtxBase = null;
            MtxCorr = null;

            return Success;
        }


        /// <summary>
        /// Plain overload with Multiplicity 1, so there is no sorting and every usable pair is its
        /// own x.
        /// </summary>
        public static bool PolynomialLeastSquares(double[] XDataArray, double[] YDataArray, int PolynomialOrder, bool ThruZero, bool IncludeZero, bool DegradeLSArray, bool CorrAboutMean, out double XAverage, out double[] LSCoefficients, out double SqCorrCoefficient, out double RMSError)
        {
            bool ReqFullMultiple = false;
            int Multiplicity = 1;

            return PolynomialLeastSquares(XDataArray, YDataArray, PolynomialOrder, ThruZero, IncludeZero, Multiplicity, ReqFullMultiple, DegradeLSArray, CorrAboutMean, out XAverage, out LSCoefficients, out SqCorrCoefficient, out RMSError);
        }




        /// <summary>
        /// Checks that a polynomial (ascending coefficients) never turns back over [MinimumX,
        /// MaximumX], widened at each end by PctToExtendRange percent of the span. The direction
        /// comes from the values at the two ends, then 1001 evenly spaced points are checked for
        /// any step against it. Null or at most two coefficients, a line or a constant, always
        /// count as monotonic.
        /// </summary>
        public static bool IsMonotonic(double[] LSCoefficients, double MinimumX, double MaximumX, double PctToExtendRange)
        {
            bool MonotonicSlope = true;

            int LSOrder;
            int i;
            double Multiplier;
            double ValueLow, ValueLow2, ValueHigh, ValueHigh2;
            bool Ascending;
            int NumPoints;
            int n;
            double XVal;

            if (LSCoefficients == null)
            {
                return MonotonicSlope;
            }

            LSOrder = LSCoefficients.GetLength(0);

            if (LSOrder <= 2)
            {
                return MonotonicSlope;
            }

            double Low = MinimumX;
            double High = MaximumX;

            if (Low > High)
            {
                Low = MaximumX;
                High = MinimumX;
            }

            // Example: range 0..10 with 0.1 percent becomes -0.01..10.01.
            if (PctToExtendRange > 0)
            {
                double Range = (High - Low) * PctToExtendRange / 100;
                Low -= Range;
                High += Range;
            }

            ValueLow = 1;
            ValueHigh = 1;
            ValueLow2 = 0;
            ValueHigh2 = 0;

            // Evaluates the polynomial at both ends at once by carrying a running power of each
            // end.
            for (i = 0; i < LSOrder; i++)
            {
                ValueLow2 += ValueLow * LSCoefficients[i];
                ValueHigh2 += ValueHigh * LSCoefficients[i];

                ValueLow *= Low;
                ValueHigh *= High;
            }

            Ascending = true;
            if (ValueLow2 > ValueHigh2)
            {
                Ascending = false;
            }

            // Seeding the previous value with the low-end value makes the first sample, at Low
            // itself, compare equal and pass.
            ValueHigh2 = ValueLow2;

            NumPoints = 1000;

            for (n = 0; MonotonicSlope && n <= NumPoints; n++)
            {
                XVal = Low + (High - Low) * n / NumPoints;

                ValueLow2 = 0;
                ValueLow = 1;

                for (i = 0; i < LSOrder; i++)
                {
                    ValueLow2 += ValueLow * LSCoefficients[i];
                    ValueLow *= XVal;
                }

                if (i > 0)
                {
                    // Equal neighbouring values pass in either direction, so a flat stretch still
                    // counts as monotonic.
                    if (Ascending && ValueLow2 < ValueHigh2)
                    {
                        MonotonicSlope = false;
                    }
                    else if (!Ascending && ValueLow2 > ValueHigh2)
                    {
                        MonotonicSlope = false;
                    }
                }

                ValueHigh2 = ValueLow2;
            }

            return MonotonicSlope;
        }

        /// <summary>
        /// Fits at PolynomialOrder and, when CheckMonotone is set, refits one order lower each time
        /// the curve is not monotonic over the data's x range, stopping at the first monotonic fit
        /// or at a failure. Without CheckMonotone one fit is made and IsMonotone just reports its
        /// shape. FillToPolynomialSize pads a shorter result with trailing zero coefficients up to
        /// PolynomialOrder + 1.
        /// </summary>
        public static bool MonotonicLeastSquares(double[] XDataArray, double[] YDataArray, int PolynomialOrder, bool ThruZero, bool IncludeZero, int Multiplicity, bool ReqFullMultiple, bool DegradeLSArray, bool CheckMonotone, bool FillToPolynomialSize, bool CorrAboutMean, out double XAverage, out double[] LSCoefficients, out bool IsMonotone, out double SqCorrCoefficient, out double RMSError)
        {
            bool Success = false;

            bool Monotonic = false;
            int Order;
            int MinIndex;
            int MaxIndex;

            int n;

            double Min;
            double Max;

            double[] TempCoefficients = null;

            XAverage = 0;
            LSCoefficients = null;
            IsMonotone = true;
            SqCorrCoefficient = 0;
            RMSError = 0;

            if (XDataArray == null || YDataArray == null)
            {
                return false;
            }

            int YNumElements = YDataArray.GetLength(0);
            int XNumElements = XDataArray.GetLength(0);

            if (YNumElements != XNumElements)
            {
                return false;
            }

            // MinMax skips NaN x values; with none usable it fails and no fit is tried.
            Success = MinMax(XDataArray, out Min, out Max, out MinIndex, out MaxIndex);

            Order = PolynomialOrder;

            while (Success && !Monotonic && Order >= 0)
            {
                TempCoefficients = null;
                Success = PolynomialLeastSquares(XDataArray, YDataArray, Order, ThruZero, IncludeZero, Multiplicity, ReqFullMultiple, DegradeLSArray, CorrAboutMean, out XAverage, out TempCoefficients, out SqCorrCoefficient, out RMSError);
                // A fit that returns true with null coefficients counts as monotonic, since
                // IsMonotonic accepts null, so the loop stops there.
                if (Success && CheckMonotone)
                {
                    double MinimumX = Min;

                    // With every x equal, the checked range is widened to start at 0 so it is not
                    // a single point.
                    if (MinimumX == Max)
                    {
                        MinimumX = 0;
                    }

                    // 0.1 extends the checked range by 0.1 percent of its span at each end.
                    Monotonic = IsMonotonic(TempCoefficients, MinimumX, Max, 0.1);
                    IsMonotone = Monotonic;

                    if (!IsMonotone)
                    {
                        Order--;
                    }
                }
                else if (Success)
                {
                    double MinimumX = Min;

                    if (MinimumX == Max)
                    {
                        MinimumX = 0;
                    }

                    IsMonotone = IsMonotonic(TempCoefficients, MinimumX, Max, 0.1);
                    Monotonic = true;
                }
            }

            int numCoeffs = 0;

            if (Success && TempCoefficients != null)
            {
                numCoeffs = TempCoefficients.GetLength(0);
            }

            // Example: a cubic request that ended as a line [a0, a1] becomes [a0, a1, 0, 0], which
            // evaluates to the same values.
            if (Success && FillToPolynomialSize && numCoeffs < (PolynomialOrder + 1) && numCoeffs > 0)
            {
                double[,] tempMtx = new double[numCoeffs, 1];

                n = 0;
                for (n = 0; n < numCoeffs; n++)
                {
                    tempMtx[n, 0] = TempCoefficients[n];
                }

                double[,] tempMtx2;

                double[,] zeroMtx2 = new double[PolynomialOrder + 1 - numCoeffs, 1];

                Success = MatrixTools.MtxInsertRows(tempMtx, zeroMtx2, numCoeffs, out tempMtx2);

                n = numCoeffs;

                while(Success && n <= PolynomialOrder)
                {
                    tempMtx2[n, 0] = 0;
                    n = n + 1;
                }

                tempMtx = null;

                if (Success) 
                {
                    numCoeffs = tempMtx2.GetLength(0);

                    LSCoefficients = new double[numCoeffs];

                    n = 0;
                    for (n = 0; n < numCoeffs; n++)
                    {
                        LSCoefficients[n] = tempMtx2[n, 0];
                    }
                }

                zeroMtx2 = null;
                tempMtx2 = null;

            }

            else if(Success && numCoeffs > 0)
            {
                // Otherwise the coefficients are copied as fitted; a null fit leaves
                // LSCoefficients null even when Success is true.
                LSCoefficients = new double[numCoeffs];

                n = 0;
                for (n = 0; n < numCoeffs; n++)
                {
                    LSCoefficients[n] = TempCoefficients[n];
                }
            }

            TempCoefficients = null;

            return Success;
        }

        /// <summary>
        /// Sums LSCoefficients[i] * x^i with a running power. Example: [1,2,3] at x 2 gives 1 + 4 +
        /// 12 = 17.
        /// </summary>
        public static bool PolynomialEvaluate(double[] LSCoefficients, double XValue, out double YValue)
        {
            bool Success = true;
            int i = 0;
            double Exponent = 1;

            YValue = 0;

            if (LSCoefficients == null)
            {
                return false;
            }

            int NumElements = LSCoefficients.GetLength(0);

            YValue = 0;
            for (i = 0; i < NumElements; i++)
            {
                YValue = YValue + Exponent * LSCoefficients[i];
                Exponent = Exponent * XValue;
            }


            return Success;
        }

        /// <summary>
        /// First derivative: sums i * LSCoefficients[i] * x^(i-1), with Exponent starting at x^0
        /// for i = 1. Example: [1,2,3] at x 2 gives 2 + 12 = 14.
        /// </summary>
        public static bool Polynomial1stDerivative(double[] LSCoefficients, double XValue, out double YValue)
        {
            bool Success = true;
            int i = 0;
            double Exponent = 1;
            double Coefficient;

            YValue = 0;

            if (LSCoefficients == null)
            {
                return false;
            }

            int NumElements = LSCoefficients.GetLength(0);

            for (i = 1; i < NumElements; i++)
            {
                Coefficient = i;
                YValue = YValue + Coefficient * Exponent * LSCoefficients[i];
                Exponent = Exponent * XValue;
            }

            return Success;
        }

        /// <summary>
        /// Second derivative: sums i(i-1) * LSCoefficients[i] * x^(i-2). Example: [1,2,3] gives 6
        /// at any x; fewer than three coefficients give 0.
        /// </summary>
        public static bool Polynomial2ndDerivative(double[] LSCoefficients, double XValue, out double YValue)
        {
            bool Success = true;
            int i = 0;
            double Exponent = 1;
            double Coefficient;

            YValue = 0;

            if (LSCoefficients == null)
            {
                return false;
            }

            int NumElements = LSCoefficients.GetLength(0);

            for (i = 2; i < NumElements; i++)
            {
                Coefficient = (double)(i - 1) * (double)i;
                YValue = YValue + Coefficient * Exponent * LSCoefficients[i];
                Exponent = Exponent * XValue;
            }

            return Success;
        }

        /// <summary>
        /// Solves polynomial(x) = YValue by Newton steps from XGuess, each adding (YValue - value)
        /// / slope. It stops when a step is under 1e-12, and fails on a slope within 1e-16 of zero
        /// or after too many passes. Example: [0,0,1] (x²) with YValue 4 from guess 1 goes to 2.5,
        /// then 2.05, and on toward 2.
        /// </summary>
        public static bool PolyXGivenY(double[] LSCoefficients, double YValue, double XGuess, double XMinOutOfRange, double XMaxOutOfRange, out double XValue)
        {
            bool Success = true;
            bool Found = false;

            int NumIters = 0;

            double MinSlope = 1e-16;
            double MaxXDelta = 1e-12;

            double XDelta;
            double XVal = XGuess;

            XValue = Double.NaN;

            if (LSCoefficients == null)
            {
                return false;
            }

            while (!Found && Success)
            {
                double EstimateYVal;
                double CalculatedSlope;


                // The non-short-circuit & runs both evaluations every pass; either one failing
                // stops the search.
                if (PolynomialEvaluate(LSCoefficients, XVal, out EstimateYVal) & Polynomial1stDerivative(LSCoefficients, XVal, out CalculatedSlope))
                {
                    if (CalculatedSlope < -MinSlope || CalculatedSlope > MinSlope)
                    {
                        XDelta = (YValue - EstimateYVal) / CalculatedSlope;

                        if (XDelta > -MaxXDelta && XDelta < MaxXDelta)
                        {
                            Found = true;
                        }
                        else
                        {
                            XVal += XDelta;
                        }
                    }
                    else
                    {
                        Success = false;
                    }
                }
                else
                {
                    Success = false;
                }

                NumIters++;

                // At most 100 passes can succeed: on the 101st, Success is cleared even if Found
                // was just set.
                if (NumIters > 100)
                {
                    Success =false;
                } 
            }


            if (Success)
            {
                XValue = XVal;

                // The range test applies only when min < max; an x outside it comes back as NaN
                // while the method still returns true, so callers must check XValue as well.
                if (XMinOutOfRange < XMaxOutOfRange)
                {
                    if (XValue < XMinOutOfRange)
                    {
                        XValue = Double.NaN;
                    }
                    else if (XValue > XMaxOutOfRange)
                    {
                        XValue = Double.NaN;
                    }
                }
            }

            return Success;
        }

        /// <summary>
        /// No range limit: equal bounds of 0 switch the check off.
        /// </summary>
        public static bool PolyXGivenY(double[] LSCoefficients, double YValue, double XGuess, out double XValue)
        {

            return PolyXGivenY(LSCoefficients, YValue, XGuess, 0, 0, out XValue);
        }

        /// <summary>
        /// Fits a polynomial of order up to 4 (at most points - 1) to the table and solves it for
        /// YValue, keeping the answer within the table's x span clipped at 0 and widened by
        /// PctOutOfRange percent. The fit can set entries of YArray to NaN where XArray is NaN.
        /// </summary>
        public static bool PolyXGivenY(double[] XArray, double[] YArray, double YValue, double XGuess, double PctOutOfRange, out double XValue)
        {

            XValue = Double.NaN;

            if (XArray == null || YArray == null)
            {
                return false;
            }

            if (XArray.GetLength(0) != YArray.GetLength(0))
            {
                return false;
            }

            // Values below 1 are read as fractions: 0.1 becomes 10 percent.
            if (PctOutOfRange < 1)
            {
                PctOutOfRange = PctOutOfRange * 100;
            }

            int NumElements = YArray.GetLength(0);

            if (NumElements < 2)
            {
                return false;
            }

            // Example: three points give order 2.
            int Order = 4;

            if (NumElements <= Order)
            {
                Order = NumElements - 1;
            }

            bool ThruZero = false;
            bool IncludeZero = false;
            bool DegradeLSArray = false;
            bool CorrelateAboutMean = false;

            double XAverage;
            double[] LSCoefficients;
            double LSSqCorrCoefficient;
            double LSRMSError;

            bool Success = PolynomialLeastSquares(XArray, YArray, Order, ThruZero, IncludeZero, DegradeLSArray, CorrelateAboutMean, out XAverage, out LSCoefficients, out LSSqCorrCoefficient, out LSRMSError);

            if(!Success)
            {
                return false;
            }

            if(LSCoefficients == null)
            {
                return false;
            }

            double XGuessVal;

            // The default guess sits a quarter of the way from the first x to the last: 400 and
            // 800 give (3 * 400 + 800) / 4 = 500.
            if (Double.IsNaN(XGuess))
            {
                double WaveBias = 3;
                XGuessVal = (WaveBias * XArray[0] + XArray[NumElements - 1]) / (WaveBias + 1);
            }
            else
            {
                XGuessVal = XGuess;
            }

            double LowX = XArray[0];
            double HighX = XArray[NumElements - 1];

            if (LowX > HighX)
            {
                LowX = XArray[NumElements - 1];
                HighX = XArray[0];
            }

            // Negative x is ruled out: a span lying entirely below 0 collapses to 0..0, which
            // widening leaves at 0..0, and that switches the range test off.
            if (HighX < 0)
            {
                LowX = 0;
                HighX = 0;
            }
            else if (LowX < 0)
            {
                LowX = 0;
            }

            double SpanX = HighX - LowX;

            // Example: x from 100 to 200 with 10 percent gives 90..210.
            HighX += SpanX * PctOutOfRange / 100;
            LowX -= SpanX * PctOutOfRange / 100;

            if (LowX < 0)
            {
                LowX = 0;
            }

            Success = PolyXGivenY(LSCoefficients, YValue, XGuessVal, LowX, HighX, out XValue);

            return Success;
        }


        /// <summary>
        /// Finds x for YValue by linear interpolation in the table sorted by x, taking the first
        /// segment, from low x up, whose Y values bracket YValue; rising and falling segments are
        /// both handled. Example: X [1,2], Y [10,20] and YValue 15 give 1.5. With no bracketing
        /// segment the result is false and NaN.
        /// </summary>
        public static bool PiecewiseXGivenY(double[] XArray, double[] YArray, double YValue, out double XValue)
        {
            bool Success = true;

            XValue = Double.NaN;

            if (XArray == null)
            {
                return false;
            }

            if (YArray == null)
            {
                return false;
            }

            int NumElements = XArray.GetLength(0);

            if (YArray.GetLength(0) != NumElements)
            {
                return false;
            }

            double[] X = new double[NumElements];
            double[] Y = new double[NumElements];

            // make copies of the passed in arrays so the original order will remain unchanged
            for (int i = 0; i < NumElements; i++)
            {
                X[i] = XArray[i];
                Y[i] = YArray[i];
            }

            // SortDataPairs is called with Sort_XSort and Sort_Ascending on the copies, so the
            // caller's arrays keep their order.
            LinearInterpolations sorter = new LinearInterpolations();

            sorter.SortDataPairs(X, Y, SortTypes.Sort_XSort, SortDirections.Sort_Ascending);

            Success = false;

            for (int trial = 0; trial < NumElements - 1; trial++)
            {
                // The two branches differ only in how the bracket test orders the segment ends;
                // the same interpolation formula serves both directions.
                if (Y[trial + 1] >= Y[trial])
                {
                    if (YValue >= Y[trial] && YValue <= Y[trial + 1])
                    {
                        Success = true;
                        XValue = X[trial] + (YValue - Y[trial]) / (Y[trial + 1] - Y[trial]) * (X[trial + 1] - X[trial]);
                        break;
                    }
                }
                else
                {
                    if (YValue >= Y[trial + 1] && YValue <= Y[trial])
                    {
                        Success = true;
                        XValue = X[trial] + (YValue - Y[trial]) / (Y[trial + 1] - Y[trial]) * (X[trial + 1] - X[trial]);
                        break;
                    }
                }
            }

            if (!Success)
            {
                return false;
            }


            return true;
        }

        /// <summary>
        /// Replaces dataArray1 in place with -ln(1 + dataArray1 / dataArray2), element by element.
        /// Example: 1 and 1 give -ln 2, about -0.693. dataArray2 is not changed.
        /// </summary>
        public static bool DeltaAbsorbance(ref double[] dataArray1, double[] dataArray2)
        {
            int i = 0;

            if (dataArray1 == null || dataArray2 == null)
            {
                return false;
            }

            if (dataArray1.Length != dataArray2.Length)
            {
                return false;
            }

            int numElements = dataArray1.Length;

            for (i = 0; i < numElements; i++)
            {

                double T = 0;
                // A zero divisor uses the ratio 1e10, giving about -23.03 instead of an infinite
                // value.
                if (dataArray2[i] == 0)
                {
                    T = 1e10;
                }
                else
                {
                    T = dataArray1[i] / dataArray2[i];
                }

                double data = 0;

                // Ratios at or below -1 have no real logarithm, so they take the fixed value
                // -10000, which the sign flip below turns into 10000.
                if (T <= -1)
                {
                    data = -10000;
                }
                else
                {
                    data = Math.Log(1 + T);
                }

                data *= -1;

                dataArray1[i] = data;
            }



            return true;
        }

        /// <summary>
        /// Trims both arrays to the index range, then repeatedly fits a polynomial baseline, marks
        /// points well above it and refits, so peaks stop pulling the baseline up. The last
        /// baseline is subtracted from the trimmed yVals, and xVals keeps the trimmed x values.
        /// </summary>
        public static bool AutoBaselineCorrect(ref double[] xVals, ref double[] yVals, int startFreqIndex, int endFreqIndex, double spacing, int polynomialOrder, long numIterations)
        {
            if (xVals == null || yVals == null)
            {
                return false;
            }

            if (xVals.Length != yVals.Length)
            {
                return false;
            }

            // A negative iteration count means the default of 20; zero runs no outlier passes and
            // fits once.
            if (numIterations < 0)
            {
                numIterations = 20;
            }

            if (startFreqIndex > endFreqIndex)
            {
                int tempIndex = startFreqIndex;
                startFreqIndex = endFreqIndex; endFreqIndex = tempIndex;
            }

            if (startFreqIndex < 0 || endFreqIndex >= xVals.Length)
            {
                return false;
            }

            // Trimming assigns new arrays to the ref parameters, so the caller's variables then
            // refer to the trimmed data and the original arrays keep their contents.
            if (startFreqIndex > 0 || endFreqIndex < xVals.Length - 1)
            {
                int newLen = endFreqIndex - startFreqIndex + 1;

                double[] newVals = new double[newLen];

                for (int i = 0; i < newLen; i++)
                {
                    newVals[i] = xVals[i + startFreqIndex];
                }

                xVals = new double[newLen];

                newVals.CopyTo(xVals, 0);

                double[] yNewVals = new double[newLen];

                for (int i = 0; i < newLen; i++)
                {
                    yNewVals[i] = yVals[i + startFreqIndex];
                }

                yVals = new double[newLen];

                yNewVals.CopyTo(yVals, 0);
            }

            double lowVal = xVals[0];
            double highVal = xVals[xVals.Length - 1];

            // Working copies: outlier marking writes NaN into xVal and yVal, while xVals and yVals
            // stay intact for the final subtraction.
            double[] xVal = new double[xVals.Length];
            xVals.CopyTo(xVal, 0);

            double[] yVal = new double[yVals.Length];
            yVals.CopyTo(yVal, 0);

            double dr = 0;
            double[] tempCoefficients = null;
            double[] coefficients = null;
            double correlation = 0;
            double rmsError = 0;

            double[] corrValArray = null;


            // Each pass fits, evaluates the baseline, takes residuals, finds the largest residual
            // and marks the outliers it defines.
            for (int n = 0; n < numIterations; n++)
            {
                // Pairs marked NaN by earlier passes are left out of this fit by
                // PolynomialLeastSquares.
                if (!PolynomialLeastSquares(xVal, yVal, polynomialOrder, false, false, false, false, out dr, out tempCoefficients, out correlation, out rmsError))
                {
                    return false;
                }

                // A null result means the points left cannot support the order; the previous
                // pass's coefficients are kept for the end.
                if (tempCoefficients == null)
                {
                    break;
                }

                coefficients = tempCoefficients;



                // make the baseline correction

                NorleriaUtilities.ListWithEvents<double> coeffWEvent = new NorleriaUtilities.ListWithEvents<double>();

                foreach (double coeff in tempCoefficients)
                {
                    coeffWEvent.Add(coeff);
                }

                PolynomialCurve curveGenerator = new PolynomialCurve();

                // PolynomialCurve.Generate receives the coefficients, the first and last trimmed x
                // and the point count; SubtractArrays then needs its result to match yVal's
                // length.
                corrValArray = curveGenerator.Generate(coeffWEvent, lowVal, highVal, xVal.Length);

                if (corrValArray == null)
                {
                    return false;
                }

                double[] outArray = null;

                // Points already marked NaN give NaN residuals, which MinMax skips.
                if (!SubtractArrays(yVal, corrValArray, out outArray))
                {
                    return false;
                }


                double minVal = 0, maxVal = 0;
                int minIndex = 0, maxIndex = 0;

                if (!MinMax(outArray, out minVal, out maxVal, out minIndex, out maxIndex))
                {
                    return false;
                }

                // The threshold is half the largest residual: a peak rising 8 above the baseline
                // makes points more than 4 above it outliers.
                double dif = maxVal * 0.5;


                // Actually pull the out of range values
                if (!RemoveOutliers(ref xVal, ref yVal, corrValArray, dif))
                {
                    return false;
                }
            }

            // One more fit on the points that survive the last pass.
            if (!PolynomialLeastSquares(xVal, yVal, polynomialOrder, false, false, false, false, out dr, out tempCoefficients, out correlation, out rmsError))
            {
                return false;
            }

            if (tempCoefficients == null) // didn't work, so use previous coefficients
            {
                tempCoefficients = coefficients;
            }

            coefficients = tempCoefficients;

            if (coefficients == null) // no fit worked, so there is no baseline
            {
                return false;
            }



            // make the baseline correction

            NorleriaUtilities.ListWithEvents<double> coefficientsWithEvent = new NorleriaUtilities.ListWithEvents<double>();

            foreach (double coeff in coefficients)
            {
                coefficientsWithEvent.Add(coeff);
            }

            PolynomialCurve corrector = new PolynomialCurve();

            corrValArray = corrector.Generate(coefficientsWithEvent, lowVal, highVal, xVal.Length);

            if (corrValArray == null)
            {
                return false;
            }

            double[] valOut = null;

            // The baseline is subtracted from the trimmed, unmarked yVals, so every point is
            // corrected, outliers included.
            if (!SubtractArrays(yVals, corrValArray, out valOut))
            {
                return false;
            }



            // CopyTo writes into the array yVals refers to, which after trimming is the new array
            // handed back to the caller.
            valOut.CopyTo(yVals, 0);

            return true;
        }

        /// <summary>
        /// Marks a pair as removed by writing NaN into both xVals and yVals wherever y lies above
        /// the baseline by more than threshold. NaN y values fail the comparison and stay as they
        /// are, so marking a second time changes nothing.
        /// </summary>
        public static bool RemoveOutliers(ref double[] xVals, ref double[] yVals, double[] baseline, double threshold)
        {
            if (xVals.Length != yVals.Length)
            {
                return false;
            }

            if (yVals.Length != baseline.Length)
            {
                return false;
            }

            for (int i = 0; i < xVals.Length; i++)
            {
                // only remove points that are above the baseline by the threshold!
                if (baseline[i] < yVals[i] && Math.Abs(yVals[i] - baseline[i]) > threshold)
                {
                    yVals[i] = double.NaN;
                    xVals[i] = double.NaN;
                }
            }

            return true;
        }


        /// <summary>
        /// Base-10 logarithm in place; NaN, infinite, zero and negative values become NaN. Example:
        /// 100 gives 2.
        /// </summary>
        public static bool Log10(ref double[] vals)
        {
            for (int i = 0; i < vals.Length; i++)
            {
                if (double.IsNaN(vals[i]) || double.IsInfinity(vals[i]) || vals[i] <= 0)
                {
                    vals[i] = double.NaN;
                }
                else
                {
                    vals[i] = Math.Log10 (vals[i]);
                }
            }

            return true;
        }

        /// <summary>
        /// Ten raised to each value, in place; NaN and infinite inputs become NaN. Example: 2 gives
        /// 100 and -1 gives 0.1.
        /// </summary>
        public static bool Pow10(ref double[] vals)
        {
            for (int i = 0; i < vals.Length; i++)
            {
                if (double.IsNaN(vals[i]) || double.IsInfinity(vals[i]))
                {
                    vals[i] = double.NaN;
                }
                else
                {
                    vals[i] = Math.Pow (10, vals[i]);
                }
            }

            return true;
        }
    }

}
