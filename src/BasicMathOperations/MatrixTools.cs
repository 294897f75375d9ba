/*
 * Static helpers for dense Double[,] matrices, with a few Double[] vector overloads. They cover
 * creating and slicing matrices, inserting and deleting rows and columns, element-wise and scalar
 * arithmetic, products, a symmetric-style inverse, left and right pseudo-inverses, a straight-line
 * least-squares fit and an iterative eigen decomposition. Every method returns a Boolean success
 * flag. Most hand results back through out parameters, while the InPlace and Replace methods write
 * into the caller's array. The higher routines are chains of the lower ones: PreInverse and
 * PostInverse chain MtxTranspose, MtxMultiply and MtxSquareInverse, SimpleLLS calls PreInverse,
 * and EigenAnalysis loops over LargestSum and the multiply, transpose, divide, add and replace
 * helpers. The class has no fields, so every call works only on its arguments.
 */
using System;

namespace BasicMathOperations
{
    public class MatrixTools
    {

        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxCreate(int Rows, int Columns, Double InitialValue, out Double[,] NewMatrix)
        {
            // Allocates a Rows by Columns array and fills every cell with InitialValue. It always
            // reports true, so MtxSquareInverse ignores the flag. The loop is what makes a
            // non-zero fill work, since a new Double array starts at zero. Negative sizes throw
            // from the allocation instead of returning false.
            NewMatrix = new Double[Rows, Columns];
            for (int iRow = 0; iRow < Rows; iRow++)
            {
                for (int iColumn = 0; iColumn < Columns; iColumn++)
                {
                    NewMatrix[iRow, iColumn] = InitialValue;
                }
            }
            return true;
        }

        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxClone(Double[,] AMatrix, out Double[,] NewMatrix)
        {
            int Rows;
            int Columns;

            // NewMatrix is set to null before the null check because an out parameter must be
            // assigned on every return path. Callers that test the flag therefore never pick up a
            // half-built array.
            NewMatrix = null;
            if (AMatrix == null)
            {
                return false;
            }
            int iRow;
            int iColumn;

            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);

            // Copies element by element into a fresh array of the same shape, so later writes to
            // NewMatrix never reach AMatrix. The arithmetic and exchange helpers below clone first
            // and then change only the copy.
            NewMatrix = new Double[Rows, Columns];
            for (iRow = 0; iRow < Rows; iRow++)
            {
                for (iColumn = 0; iColumn < Columns; iColumn++)
                {
                    NewMatrix[iRow, iColumn] = AMatrix[iRow, iColumn];
                }
            }
            return true;
        }
        //======================================================
        // Matrix level functions
        //=-=====================================================
        public static Boolean MtxSize(Double[,] AMatrix, out int Rows, out int Columns)
        {
            // Both sizes are zeroed first so a null matrix reports 0 by 0 together with false.
            // GetLength(0) is the row count and GetLength(1) the column count, the convention
            // every method in this class follows.
            Rows = 0;
            Columns = 0;

            if (AMatrix == null)
            {
                return false;
            }
            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);

            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxExtractRow(Double[,] AMatrix, int Row, out Double[,] NewMatrix)
        {
            int Rows;
            int Columns;

            NewMatrix = null;
            if (AMatrix == null)
            {
                return false;
            }

            int iColumn;

            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);

            // A Row equal to or past the row count returns false with NewMatrix still null.
            if (Row >= Rows)
            {
                return false;
            }
            // The row comes back as a 1 by Columns two-dimensional array rather than a Double[],
            // so it can go straight into MtxMultiply, MtxDotProduct or MtxInsertRows.
            NewMatrix = new Double[1, Columns];
            for (iColumn = 0; iColumn < Columns; iColumn++)
            {
                NewMatrix[0, iColumn] = AMatrix[Row, iColumn];
            }
            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxExtractColumn(Double[,] AMatrix, int Column, out Double[,] NewMatrix)
        {
            int Rows;
            int Columns;

            NewMatrix = null;
            if (AMatrix == null)
            {
                return false;
            }

            int iRow;

            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);

            // A Column at or past the column count returns false and leaves NewMatrix null.
            if (Column >= Columns)
            {
                return false;
            }
            // The result is a Rows by 1 column matrix. For a 3 by 4 input and Column 2 it holds
            // AMatrix[0,2], AMatrix[1,2] and AMatrix[2,2] in that order.
            NewMatrix = new Double[Rows, 1];
            for (iRow = 0; iRow < Rows; iRow++)
            {
                NewMatrix[iRow, 0] = AMatrix[iRow, Column];
            }
            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxExtractElement(Double[,] AMatrix, int Row, int Column, out Double Value)
        {
            // Value is 0 whenever the method returns false, whether the matrix is null or an index
            // is at or past the bounds. A caller must test the flag to tell a stored zero from a
            // failure.
            Value = 0;
            if (AMatrix == null)
            {
                return false;
            }

            int Rows;
            int Columns;

            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);

            if ((Row >= Rows)
             || (Column >= Columns))
            {
                Value = 0;
                return false;
            }
            Value = AMatrix[Row, Column];
            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxAddRows(Double[,] AMatrix, int RowStart, int RowNum, out Double[,] NewMatrix)
        {
            NewMatrix = null;
            if (AMatrix == null)
            {
                return false;
            }
            int iRow;
            int iColumn;
            int Rows;
            int Columns;

            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);
            // RowStart may equal Rows, which appends the new rows after the last existing row. Any
            // larger value fails with NewMatrix null.
            if (RowStart > Rows)
            {
                return false;
            }

            // The result has RowNum extra rows. Rows before RowStart are copied unchanged, rows
            // RowStart to RowStart+RowNum-1 are zero, and the remaining old rows are shifted down
            // by RowNum. For example, a 3-row matrix with RowStart 1 and RowNum 2 gives 5 rows
            // ordered old 0, zero, zero, old 1, old 2.
            NewMatrix = new Double[Rows + RowNum, Columns];
            for (iRow = 0; iRow < RowStart; iRow++)
            {
                for (iColumn = 0; iColumn < Columns; iColumn++)
                {
                    NewMatrix[iRow, iColumn] = AMatrix[iRow, iColumn];
                }
            }
            for (iRow = RowStart; iRow < RowStart + RowNum; iRow++)
            {
                for (iColumn = 0; iColumn < Columns; iColumn++)
                {
                    NewMatrix[iRow, iColumn] = 0;
                }
            }
            // iOldRow walks the source from RowStart while iRow walks the destination from
            // RowStart+RowNum, so the two always stay exactly RowNum apart.
            int iOldRow = RowStart;
            for (iRow = RowStart + RowNum; iRow < Rows + RowNum; iRow++)
            {
                for (iColumn = 0; iColumn < Columns; iColumn++)
                {
                    NewMatrix[iRow, iColumn] = AMatrix[iOldRow, iColumn];
                }
                iOldRow++;
            }
            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxAddColumns(Double[,] AMatrix, int ColumnStart, int ColumnNum, out Double[,] NewMatrix)
        {
            NewMatrix = null;
            if (AMatrix == null)
            {
                return false;
            }
            int iRow;
            int iColumn;
            int Rows;
            int Columns;

            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);
            // ColumnStart equal to Columns appends the zero columns at the right edge. A larger
            // value fails with NewMatrix null.
            if (ColumnStart > Columns)
            {
                return false;
            }

            // Uses the same three-block layout as MtxAddRows, but along columns. Columns before
            // ColumnStart are copied, then come ColumnNum zero columns, then the rest of each row
            // shifted right by ColumnNum. With 2 columns, ColumnStart 0 and ColumnNum 1, the
            // result columns are zero, old 0, old 1.
            NewMatrix = new Double[Rows, Columns + ColumnNum];
            for (iRow = 0; iRow < Rows; iRow++)
            {
                for (iColumn = 0; iColumn < ColumnStart; iColumn++)
                {
                    NewMatrix[iRow, iColumn] = AMatrix[iRow, iColumn];
                }
            }

            for (iRow = 0; iRow < Rows; iRow++)
            {
                for (iColumn = ColumnStart; iColumn < ColumnStart + ColumnNum; iColumn++)
                {
                    NewMatrix[iRow, iColumn] = 0;
                }
            }

            for (iRow = 0; iRow < Rows; iRow++)
            {
                // iOldColumn is reset for each row because the shifted copy restarts at
                // ColumnStart in every row.
                int iOldColumn = ColumnStart;

                for (iColumn = ColumnStart + ColumnNum; iColumn < Columns + ColumnNum; iColumn++)
                {
                    NewMatrix[iRow, iColumn] = AMatrix[iRow, iOldColumn];
                    iOldColumn++;
                }
            }
            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxInsertRows(Double[,] AMatrix, Double[,] InsMatrix, int Row, out Double[,] NewMatrix)
        {
            NewMatrix = null;
            if (AMatrix == null)
            {
                return false;
            }
            if (InsMatrix == null)
            {
                return false;
            }

            int iRow;
            int iColumn;
            int Rows;
            int Columns;

            int InsRows;
            int InsColumns;

            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);
            InsRows = InsMatrix.GetLength(0);
            InsColumns = InsMatrix.GetLength(1);

            // Row may equal Rows to append the inserted block at the bottom. The inserted matrix
            // must have exactly as many columns as AMatrix, otherwise nothing is built.
            if (Row > Rows)
            {
                return false;
            }
            if (Columns != InsColumns)
            {
                return false;
            }

            // Fills the result in three passes: rows above Row stay in place, rows from Row down
            // move InsRows further down, and the InsMatrix rows fill the gap starting at Row. The
            // passes write disjoint rows, so their order does not matter. For example, inserting a
            // 2-row block at Row 1 into a 3-row matrix yields old 0, ins 0, ins 1, old 1, old 2.
            NewMatrix = new Double[Rows + InsRows, Columns];
            for (iRow = 0; iRow < Row; iRow++)
            {
                for (iColumn = 0; iColumn < Columns; iColumn++)
                {
                    NewMatrix[iRow, iColumn] = AMatrix[iRow, iColumn];
                }
            }
            for (iRow = Row; iRow < Rows; iRow++)
            {
                for (iColumn = 0; iColumn < Columns; iColumn++)
                {
                    NewMatrix[iRow + InsRows, iColumn] = AMatrix[iRow, iColumn];
                }
            }
            for (iRow = 0; iRow < InsRows; iRow++)
            {
                for (iColumn = 0; iColumn < Columns; iColumn++)
                {
                    NewMatrix[iRow + Row, iColumn] = InsMatrix[iRow, iColumn];
                }
            }

            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxInsertRows(Double[,] AMatrix, Double[] InsMatrix, int Row, out Double[,] NewMatrix)
        {
            NewMatrix = null;
            if (AMatrix == null)
            {
                return false;
            }
            if (InsMatrix == null)
            {
                return false;
            }

            int iRow;
            int iColumn;
            int Rows;
            int Columns;

            int InsRows;
            int InsColumns;

            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);
            // The vector is treated as a single row, so its length must equal the column count of
            // AMatrix.
            InsRows = 1;
            InsColumns = InsMatrix.GetLength(0);

            if (Row > Rows)
            {
                return false;
            }
            if (Columns != InsColumns)
            {
                return false;
            }

            NewMatrix = new Double[Rows + InsRows, Columns];
            for (iRow = 0; iRow < Row; iRow++)
            {
                for (iColumn = 0; iColumn < Columns; iColumn++)
                {
                    NewMatrix[iRow, iColumn] = AMatrix[iRow, iColumn];
                }
            }
            for (iRow = Row; iRow < Rows; iRow++)
            {
                for (iColumn = 0; iColumn < Columns; iColumn++)
                {
                    NewMatrix[iRow + InsRows, iColumn] = AMatrix[iRow, iColumn];
                }
            }

            // After the shift has left row Row free, the vector's elements fill it from left to
            // right.
            for (iColumn = 0; iColumn < Columns; iColumn++)
            {
                NewMatrix[Row, iColumn] = InsMatrix[iColumn];
            }

            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxInsertColumns(Double[,] AMatrix, Double[,] InsMatrix, int Column, out Double[,] NewMatrix)
        {
            NewMatrix = null;
            if (AMatrix == null)
            {
                return false;
            }
            if (InsMatrix == null)
            {
                return false;
            }

            int iRow;
            int iColumn;
            int Rows;
            int Columns;

            int InsRows;
            int InsColumns;

            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);
            InsRows = InsMatrix.GetLength(0);
            InsColumns = InsMatrix.GetLength(1);

            // Column may equal Columns to append at the right. InsMatrix must have the same row
            // count as AMatrix.
            if (Column > Columns)
            {
                return false;
            }
            if (Rows != InsRows)
            {
                return false;
            }

            // Columns before Column stay in place, columns from Column on move right by
            // InsColumns, and the InsMatrix columns fill the gap. For example, inserting one
            // column at Column 1 into columns a, b, c gives a, new, b, c.
            NewMatrix = new Double[Rows, Columns + InsColumns];
            for (iRow = 0; iRow < Rows; iRow++)
            {
                for (iColumn = 0; iColumn < Column; iColumn++)
                {
                    NewMatrix[iRow, iColumn] = AMatrix[iRow, iColumn];
                }
            }
            for (iRow = 0; iRow < Rows; iRow++)
            {
                for (iColumn = Column; iColumn < Columns; iColumn++)
                {
                    NewMatrix[iRow, iColumn + InsColumns] = AMatrix[iRow, iColumn];
                }
            }
            for (iRow = 0; iRow < Rows; iRow++)
            {
                for (iColumn = 0; iColumn < InsColumns; iColumn++)
                {
                    NewMatrix[iRow, iColumn + Column] = InsMatrix[iRow, iColumn];
                }
            }

            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxInsertColumns(Double[,] AMatrix, Double[] InsMatrix, int Column, out Double[,] NewMatrix)
        {
            NewMatrix = null;
            if (AMatrix == null)
            {
                return false;
            }
            if (InsMatrix == null)
            {
                return false;
            }

            int iRow;
            int iColumn;
            int Rows;
            int Columns;

            int InsRows;
            int InsColumns;

            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);
            InsRows = InsMatrix.GetLength(0);
            // The vector is one column, so its length must match the row count of AMatrix.
            InsColumns = 1;

            if (Column > Columns)
            {
                return false;
            }
            if (Rows != InsRows)
            {
                return false;
            }

            NewMatrix = new Double[Rows, Columns + InsColumns];
            for (iRow = 0; iRow < Rows; iRow++)
            {
                for (iColumn = 0; iColumn < Column; iColumn++)
                {
                    NewMatrix[iRow, iColumn] = AMatrix[iRow, iColumn];
                }
            }
            for (iRow = 0; iRow < Rows; iRow++)
            {
                for (iColumn = Column; iColumn < Columns; iColumn++)
                {
                    NewMatrix[iRow, iColumn + InsColumns] = AMatrix[iRow, iColumn];
                }
            }
            // Each vector element goes into the freed column Column of the matching row.
            for (iRow = 0; iRow < Rows; iRow++)
            {
                NewMatrix[iRow, Column] = InsMatrix[iRow];
            }

            return true;
        }
        //=====================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxSquareInsertRowColumn(Double[,] AMatrix, int Start, int Leng, out Double[,] NewMatrix)
        {

            NewMatrix = null;
            if (AMatrix == null)
            {
                return false;
            }
            int iRow;
            int iColumn;
            int Rows;
            int Columns;

            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);

            // Only a square matrix is accepted, because the same Start and Leng apply to both rows
            // and columns. Leng must be positive, and Start may equal the size to append at the
            // end.
            if (Rows != Columns)
            {
                return false;
            }

            if (Start > Columns)
            {
                return false;
            }

            if (Leng <= 0)
            {
                return false;
            }

            // The first pass works on columns only. TempArray has Leng extra columns, with the
            // original columns at or after Start moved right and a zero band at Start to
            // Start+Leng-1.
            Double[,] TempArray = new Double[Rows, Columns + Leng];


            for (iRow = 0; iRow < Rows; iRow++)
            {
                for (iColumn = 0; iColumn < Start; iColumn++)
                {
                    TempArray[iRow, iColumn] = AMatrix[iRow, iColumn];
                }
            }

            for (iRow = 0; iRow < Rows; iRow++)
            {
                for (iColumn = Start; iColumn < Columns; iColumn++)
                {
                    TempArray[iRow, iColumn + Leng] = AMatrix[iRow, iColumn];
                }
            }

            for (iRow = 0; iRow < Rows; iRow++)
            {
                for (iColumn = Start; iColumn < Start + Leng; iColumn++)
                {
                    TempArray[iRow, iColumn] = 0;
                }
            }

            // The second pass spreads TempArray's rows the same way into the final square result
            // of size N+Leng. In these loops iColumn indexes rows and iRow indexes columns. For
            // example, N 2, Start 1 and Leng 1 turn [[a,b],[c,d]] into [[a,0,b],[0,0,0],[c,0,d]].
            NewMatrix = new Double[Rows + Leng, Columns + Leng];

            for (iRow = 0; iRow < Columns + Leng; iRow++)
            {
                for (iColumn = 0; iColumn < Start; iColumn++)
                {
                    NewMatrix[iColumn, iRow] = TempArray[iColumn, iRow];
                }
            }

            for (iRow = 0; iRow < Columns + Leng; iRow++)
            {
                for (iColumn = Start; iColumn < Rows; iColumn++)
                {
                    NewMatrix[iColumn + Leng, iRow] = TempArray[iColumn, iRow];
                }
            }

            for (iRow = 0; iRow < Columns + Leng; iRow++)
            {
                for (iColumn = Start; iColumn < Start + Leng; iColumn++)
                {
                    NewMatrix[iColumn, iRow] = 0;
                }
            }

            return true;
        }

        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxDeleteRows(Double[,] AMatrix, int RowStart, int RowEnd, out Double[,] NewMatrix)
        {
            NewMatrix = null;
            if (AMatrix == null)
            {
                return false;
            }
            int iRow;
            int iColumn;
            int Rows;
            int Columns;

            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);

            // The two bounds may come in either order. They are swapped so that RowStart is the
            // smaller, and the range is inclusive at both ends.
            if (RowStart > RowEnd)
            {
                int Temp = RowStart;
                RowStart = RowEnd;
                RowEnd = Temp;
            }
            // The bounds are adjusted as follows. A range starting at or past the last row fails.
            // A range running past the bottom is cut to the last row. A range lying wholly below
            // index 0 fails, and a negative start is raised to 0. For example, 5 rows with bounds
            // 9 and 3 delete rows 3 and 4.
            if (RowStart >= Rows)
            {
                return false;
            }


            if (RowEnd >= Rows)
            {
                RowEnd = Rows - 1;
            }

            if (RowEnd < 0)
            {
                return false;
            }

            if (RowStart < 0)
            {
                RowStart = 0;
            }


            // When the range covers every row, the method returns true with NewMatrix still null
            // rather than a zero-row matrix. Callers must therefore check for null even on
            // success.
            int NumRows = RowEnd - RowStart + 1;
            if (NumRows == Rows)
            {
                return true;
            }
            NewMatrix = new Double[Rows - NumRows, Columns];
            // Rows before RowStart keep their index, and rows after RowEnd are pulled up by
            // NumRows. For example, deleting rows 1 to 2 of 5 maps old row 3 to 1 and old row 4 to
            // 2.
            for (iRow = 0; iRow < RowStart; iRow++)
            {
                for (iColumn = 0; iColumn < Columns; iColumn++)
                {
                    NewMatrix[iRow, iColumn] = AMatrix[iRow, iColumn];
                }
            }
            for (iRow = RowEnd + 1; iRow < Rows; iRow++)
            {
                for (iColumn = 0; iColumn < Columns; iColumn++)
                {
                    NewMatrix[iRow - NumRows, iColumn] = AMatrix[iRow, iColumn];
                }
            }
            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxDeleteRows(Double[] AMatrix, int RowStart, int RowEnd, out Double[] NewMatrix)
        {
            NewMatrix = null;
            if (AMatrix == null)
            {
                return false;
            }
            int iRow;
            int Rows;

            // Vector form of the row deletion above. It uses the same swapping and clamping of
            // bounds, and gives the same true-with-null result when every element is removed.
            Rows = AMatrix.GetLength(0);

            if (RowStart > RowEnd)
            {
                int Temp = RowStart;
                RowStart = RowEnd;
                RowEnd = Temp;
            }
            if (RowStart >= Rows)
            {
                return false;
            }


            if (RowEnd >= Rows)
            {
                RowEnd = Rows - 1;
            }

            if (RowEnd < 0)
            {
                return false;
            }

            if (RowStart < 0)
            {
                RowStart = 0;
            }


            int NumRows = RowEnd - RowStart + 1;
            if (NumRows == Rows)
            {
                return true;
            }
            // Elements before RowStart are copied as they are, and those after RowEnd move left by
            // NumRows. For {a,b,c,d} with bounds 1 and 2 the result is {a,d}.
            NewMatrix = new Double[Rows - NumRows];
            for (iRow = 0; iRow < RowStart; iRow++)
            {
                NewMatrix[iRow] = AMatrix[iRow];
            }
            for (iRow = RowEnd + 1; iRow < Rows; iRow++)
            {
                NewMatrix[iRow - NumRows] = AMatrix[iRow];
            }
            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxDeleteColumns(Double[,] AMatrix, int ColumnStart, int ColumnEnd, out Double[,] NewMatrix)
        {
            NewMatrix = null;
            if (AMatrix == null)
            {
                return false;
            }
            int iRow;
            int iColumn;
            int Rows;
            int Columns;

            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);

            // The bounds are normalised exactly as in MtxDeleteRows: swapped into order, the end
            // cut to the last column, the start raised to 0, and a range wholly outside the
            // columns rejected.
            if (ColumnStart > ColumnEnd)
            {
                int Temp = ColumnStart;
                ColumnStart = ColumnEnd;
                ColumnEnd = Temp;
            }
            if (ColumnStart >= Columns)
            {
                return false;
            }


            if (ColumnEnd >= Columns)
            {
                ColumnEnd = Columns - 1;
            }

            if (ColumnEnd < 0)
            {
                return false;
            }

            if (ColumnStart < 0)
            {
                ColumnStart = 0;
            }


            // When the range covers every column, the method returns true but leaves NewMatrix
            // null. EigenAnalysis reaches this when it trims from column 0, since its end bound
            // NumEigens is cut back to the last column.
            int NumColumns = ColumnEnd - ColumnStart + 1;

            if (NumColumns == Columns)
            {
                return true;
            }
            // Columns to the right of ColumnEnd shift left by NumColumns in every row. With 4
            // columns and bounds 1 and 1, old columns 0, 2 and 3 become columns 0, 1 and 2.
            NewMatrix = new Double[Rows, Columns - NumColumns];
            for (iRow = 0; iRow < Rows; iRow++)
            {
                for (iColumn = 0; iColumn < ColumnStart; iColumn++)
                {
                    NewMatrix[iRow, iColumn] = AMatrix[iRow, iColumn];
                }
            }
            for (iRow = 0; iRow < Rows; iRow++)
            {
                for (iColumn = ColumnEnd + 1; iColumn < Columns; iColumn++)
                {
                    NewMatrix[iRow, iColumn - NumColumns] = AMatrix[iRow, iColumn];
                }
            }
            return true;
        }

        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxDeleteColumns(Double[] AMatrix, int ColumnStart, int ColumnEnd, out Double[] NewMatrix)
        {
            // A Double[] has only one dimension, so deleting its columns is the same element
            // removal as MtxDeleteRows and is delegated there.
            return MtxDeleteRows(AMatrix, ColumnStart, ColumnEnd, out NewMatrix);
        }

        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxSquareDeleteRowColumn(Double[,] AMatrix, int Start, int End, out Double[,] NewMatrix)
        {
            NewMatrix = null;
            if (AMatrix == null)
            {
                return false;
            }
            // iRow and iColumn hold the row and column counts here, not loop indices. The matrix
            // must be square because the same range is removed from both dimensions.
            int iRow = AMatrix.GetLength(0);
            int iColumn = AMatrix.GetLength(1);
            if (iRow != iColumn)
            {
                return false;
            }

            // The range is normalised with the same rules the delete helpers use. This lets the
            // NumDeleted test below catch the whole-matrix case before anything is copied.
            if (Start > End)
            {
                int Temp = Start;
                Start = End;
                End = Temp;
            }
            if (Start >= iColumn)
            {
                return false;
            }


            if (End >= iColumn)
            {
                End = iColumn - 1;
            }

            if (End < 0)
            {
                return false;
            }

            if (Start < 0)
            {
                Start = 0;
            }
            // Deleting every index returns true with NewMatrix null rather than an empty matrix.
            int NumDeleted = End - Start + 1;
            if (NumDeleted == iColumn)
            {
                return true;
            }

            Double[,] TempArray;

            // Columns are removed first, then the same index range is removed from the rows of
            // that narrower result. The row count is still N, so the range means the same in both
            // steps. For example, removing 1 to 1 from a 3 by 3 keeps rows and columns 0 and 2,
            // giving a 2 by 2.
            Boolean BoolResult = MtxDeleteColumns(AMatrix, Start, End, out TempArray);
            if (BoolResult)
            {
                BoolResult = MtxDeleteRows(TempArray, Start, End, out NewMatrix);
            }

            return BoolResult;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxReplaceRow(Double[,] AMatrix, Double[,] ReplMatrix, int Row)
        {
            // Writes into AMatrix itself, overwriting row Row with row 0 of ReplMatrix, one value
            // per column of AMatrix. An index outside either array throws IndexOutOfRangeException
            // instead of returning false.
            if (AMatrix == null)
            {
                return false;
            }
            if (ReplMatrix == null)
            {
                return false;
            }

            int ARows;
            int AColumns;
            int RRows;
            int RColumns;

            ARows = AMatrix.GetLength(0);
            AColumns = AMatrix.GetLength(1);
            RRows = ReplMatrix.GetLength(0);
            RColumns = ReplMatrix.GetLength(1);


            for (int iColumn = 0; iColumn < AColumns; iColumn++)
            {
                AMatrix[Row, iColumn] = ReplMatrix[0, iColumn];
            }
            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxReplaceRow(Double[,] AMatrix, Double[] ReplMatrix, int Row)
        {
            // Performs the same in-place row overwrite, taking the new values from a plain vector.
            // The vector needs at least one value per column of AMatrix.
            if (AMatrix == null)
            {
                return false;
            }
            if (ReplMatrix == null)
            {
                return false;
            }

            int ARows;
            int AColumns;
            int RColumns;

            ARows = AMatrix.GetLength(0);
            AColumns = AMatrix.GetLength(1);
            RColumns = ReplMatrix.GetLength(0);


            for (int iColumn = 0; iColumn < AColumns; iColumn++)
            {
                AMatrix[Row, iColumn] = ReplMatrix[iColumn];
            }
            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxReplaceColumn(Double[,] AMatrix, Double[,] ReplMatrix, int Column)
        {
            // Overwrites column Column of AMatrix in place with column 0 of ReplMatrix, one value
            // per row of AMatrix. EigenAnalysis uses this to store each vector it finds into
            // UArray and BArray. Indices outside either array throw instead of returning false.
            if (AMatrix == null)
            {
                return false;
            }
            if (ReplMatrix == null)
            {
                return false;
            }

            int ARows;
            int AColumns;
            int RRows;
            int RColumns;

            ARows = AMatrix.GetLength(0);
            AColumns = AMatrix.GetLength(1);
            RRows = ReplMatrix.GetLength(0);
            RColumns = ReplMatrix.GetLength(1);


            for (int iRow = 0; iRow < ARows; iRow++)
            {
                AMatrix[iRow, Column] = ReplMatrix[iRow, 0];
            }
            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxReplaceColumn(Double[,] AMatrix, Double[] ReplMatrix, int Column)
        {
            // Vector form of the in-place column overwrite: element iRow of ReplMatrix goes to
            // AMatrix[iRow, Column].
            if (AMatrix == null)
            {
                return false;
            }
            if (ReplMatrix == null)
            {
                return false;
            }

            int ARows;
            int AColumns;
            int RRows;

            ARows = AMatrix.GetLength(0);
            AColumns = AMatrix.GetLength(1);
            RRows = ReplMatrix.GetLength(0);

            for (int iRow = 0; iRow < ARows; iRow++)
            {
                AMatrix[iRow, Column] = ReplMatrix[iRow];
            }
            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxReplaceElement(Double[,] AMatrix, Double Value, int Row, int Column)
        {
            // Stores Value into the caller's array. When Row or Column is at or past the matching
            // size, it returns false without writing. EigenAnalysis uses it to place each value
            // into the one-row Eigen array.
            if (AMatrix == null)
            {
                return false;
            }

            int Rows;
            int Columns;

            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);

            if ((Row >= Rows)
             || (Column >= Columns))
            {
                return false;
            }
            AMatrix[Row, Column] = Value;
            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxExchangeRows(Double[,] AMatrix, int Row1, int Row2, out Double[,] NewMatrix)
        {
            NewMatrix = null;
            if (AMatrix == null)
            {
                return false;
            }
            int iColumn;
            int Rows;
            int Columns;

            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);

            // Both row indices must be below the row count. Equal indices are allowed and simply
            // yield an unchanged copy.
            if ((Row1 >= Rows) || (Row2 >= Rows))
            {
                return false;
            }

            // The swap is done on a clone, so AMatrix is left as it was and the caller receives a
            // new array with Row1 and Row2 exchanged.
            if (MtxClone(AMatrix, out NewMatrix))
            {
                for (iColumn = 0; iColumn < Columns; iColumn++)
                {
                    Double Temp = NewMatrix[Row1, iColumn];
                    NewMatrix[Row1, iColumn] = NewMatrix[Row2, iColumn];
                    NewMatrix[Row2, iColumn] = Temp;
                }
            }
            else
            {
                return false;
            }

            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxExchangeColumns(Double[,] AMatrix, int Column1, int Column2, out Double[,] NewMatrix)
        {
            NewMatrix = null;
            if (AMatrix == null)
            {
                return false;
            }
            int iRow;
            int Rows;
            int Columns;

            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);


            // Both column indices must be below the column count.
            if ((Column1 >= Columns) || (Column2 >= Columns))
            {
                return false;
            }

            // Swaps the two columns row by row through a temporary in a clone, leaving AMatrix
            // untouched.
            if (MtxClone(AMatrix, out NewMatrix))
            {
                for (iRow = 0; iRow < Rows; iRow++)
                {
                    Double Temp = NewMatrix[iRow, Column1];
                    NewMatrix[iRow, Column1] = NewMatrix[iRow, Column2];
                    NewMatrix[iRow, Column2] = Temp;
                }
            }
            else
            {
                return false;
            }

            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxNormalizeByRow(Double[,] AMatrix, out Double[,] NewMatrix)
        {
            NewMatrix = null;
            if (AMatrix == null)
            {
                return false;
            }
            int iRow;
            int iColumn;
            int Rows;
            int Columns;

            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);


            // Each row of the clone is divided by its Euclidean length so that it becomes a unit
            // vector. For example, row {3,4} has length 5 and becomes {0.6,0.8}.
            if (MtxClone(AMatrix, out NewMatrix))
            {
                for (iRow = 0; iRow < Rows; iRow++)
                {
                    Double SumSquares = 0;

                    for (iColumn = 0; iColumn < Columns; iColumn++)
                    {
                        Double Temp = NewMatrix[iRow, iColumn];
                        SumSquares += Temp * Temp;
                    }
                    // An all-zero row has length 0 and is left as it is, which avoids a division
                    // by zero.
                    if (SumSquares > 0)
                    {
                        SumSquares = Math.Sqrt(SumSquares);
                        for (iColumn = 0; iColumn < Columns; iColumn++)
                        {
                            NewMatrix[iRow, iColumn] = NewMatrix[iRow, iColumn] / SumSquares;
                        }
                    }
                }
            }
            else
            {
                return false;
            }
            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxNormalizeByColumn(Double[,] AMatrix, out Double[,] NewMatrix)
        {
            NewMatrix = null;
            if (AMatrix == null)
            {
                return false;
            }
            int iRow;
            int iColumn;
            int Rows;
            int Columns;

            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);


            // Works like the row version, but scales each column to unit length. A column {0,2}
            // becomes {0,1}, while an all-zero column stays zero.
            if (MtxClone(AMatrix, out NewMatrix))
            {
                for (iColumn = 0; iColumn < Columns; iColumn++)
                {
                    Double SumSquares = 0;
                    for (iRow = 0; iRow < Rows; iRow++)
                    {
                        Double Temp = NewMatrix[iRow, iColumn];
                        SumSquares += Temp * Temp;
                    }
                    if (SumSquares > 0)
                    {
                        SumSquares = Math.Sqrt(SumSquares);
                        for (iRow = 0; iRow < Rows; iRow++)
                        {
                            NewMatrix[iRow, iColumn] = NewMatrix[iRow, iColumn] / SumSquares;
                        }
                    }
                }
            }
            else
            {
                return false;
            }
            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxCenterAndScaleByRow(Double[,] AMatrix, Boolean Center, Boolean Scale, out Double[,] NewMatrix)
        {
            NewMatrix = null;
            if (AMatrix == null)
            {
                return false;
            }
            int iRow;
            int iColumn;
            int Rows;
            int Columns;

            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);

            if (MtxClone(AMatrix, out NewMatrix))
            {
                for (iRow = 0; iRow < Rows; iRow++)
                {
                    // Sum accumulates the row and is then divided by Columns to give the row mean.
                    // The mean is used for the spread even when Center is false.
                    Double Sum = 0;

                    for (iColumn = 0; iColumn < Columns; iColumn++)
                    {
                        Sum += NewMatrix[iRow, iColumn];
                    }
                    Sum /= Columns;

                    Double Norm;

                    // With Scale, the divisor is the sample standard deviation: the root of the
                    // squared deviations divided by Columns-1. A row with no spread, or a single
                    // column, gets divisor 1 so the division below is defined. For example,
                    // {2,4,6} has mean 4, squared deviations 8, and divisor sqrt(8/2) = 2.
                    if (Scale)
                    {
                        Norm = 0;
                        for (iColumn = 0; iColumn < Columns; iColumn++)
                        {
                            Double Temp = NewMatrix[iRow, iColumn] - Sum;
                            Norm += Temp * Temp;
                        }
                        if (Norm > 0 && Columns > 1)
                        {
                            Norm = Math.Sqrt(Norm / (Columns - 1));
                        }
                        else
                        {
                            Norm = 1;
                        }
                    }
                    else
                    {
                        Norm = 1;
                    }

                    // The mean is cleared only after the spread has been computed. So Scale
                    // without Center still divides by the deviation about the mean but does not
                    // subtract it: {2,4,6} becomes {1,2,3}, whereas with Center as well it becomes
                    // {-1,0,1}.
                    if (Center == false)
                    {
                        Sum = 0;
                    }
                    for (iColumn = 0; iColumn < Columns; iColumn++)
                    {
                        NewMatrix[iRow, iColumn] = (NewMatrix[iRow, iColumn] - Sum) / (Norm);
                    }
                }
            }
            else
            {
                return false;
            }
            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxTranspose(Double[,] AMatrix, out Double[,] NewMatrix)
        {
            NewMatrix = null;
            if (AMatrix == null)
            {
                return false;
            }
            int iRow;
            int iColumn;
            int Rows;
            int Columns;

            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);


            // The result swaps the dimensions, so a 2 by 3 input gives a 3 by 2 output with
            // NewMatrix[j,i] = AMatrix[i,j]. A 1 by N row becomes an N by 1 column, which
            // EigenAnalysis relies on to switch between row and column vectors.
            NewMatrix = new Double[Columns, Rows];
            for (iRow = 0; iRow < Rows; iRow++)
            {
                for (iColumn = 0; iColumn < Columns; iColumn++)
                {
                    NewMatrix[iColumn, iRow] = AMatrix[iRow, iColumn];
                }
            }
            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxDotProduct(Double[,] AMatrix, Double[,] BMatrix, out Double Result)
        {
            Result = 0;
            if (AMatrix == null)
            {
                return false;
            }
            if (BMatrix == null)
            {
                return false;
            }

            int iColumn, iAColumns, iBColumns;
            int Rows, Columns, iBRows;

            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);
            iBRows = BMatrix.GetLength(0);
            iBColumns = BMatrix.GetLength(1);

            Result = 0;

            // Both arguments must be vectors stored as one-row or one-column matrices of equal
            // length. The four branches cover row with row, row with column, column with row, and
            // column with column. When neither argument is a vector or the lengths differ, Good
            // stays false and Result stays 0. For example, {1,2,3} with {4,5,6} gives 4+10+18 =
            // 32.
            Boolean Good = false;
            if ((Rows == 1) && (iBRows == 1))
            {
                if (Columns == iBColumns)
                {
                    Good = true;
                    for (iColumn = 0; iColumn < Columns; iColumn++)
                    {
                        Result = Result + AMatrix[0, iColumn] * BMatrix[0, iColumn];
                    }
                }

            }
            else if ((Rows == 1) && (iBColumns == 1))
            {
                if (Columns == iBRows)
                {
                    Good = true;
                    for (iColumn = 0; iColumn < Columns; iColumn++)
                    {
                        Result = Result + AMatrix[0, iColumn] * BMatrix[iColumn, 0];
                    }
                }
            }
            else if ((Columns == 1) && (iBRows == 1))
            {
                if (Rows == iBColumns)
                {
                    Good = true;
                    for (iColumn = 0; iColumn < Rows; iColumn++)
                    {
                        Result = Result + AMatrix[iColumn, 0] * BMatrix[0, iColumn];
                    }
                }
            }
            else if ((Columns == 1) && (iBColumns == 1))
            {
                if (Rows == iBRows)
                {
                    Good = true;
                    for (iColumn = 0; iColumn < Rows; iColumn++)
                    {
                        Result = Result + AMatrix[iColumn, 0] * BMatrix[iColumn, 0];
                    }
                }
            }
            return Good;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxAddConstant(Double[,] AMatrix, Double AConst, out Double[,] NewMatrix)
        {
            NewMatrix = null;
            if (AMatrix == null)
            {
                return false;
            }
            int iRow;
            int iColumn;
            int Rows;
            int Columns;

            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);

            // Adds AConst to every element of a clone and leaves AMatrix as it was.
            // MtxAddConstantInPlace does the same directly on the caller's array.
            if (MtxClone(AMatrix, out NewMatrix))
            {
                for (iRow = 0; iRow < Rows; iRow++)
                {
                    for (iColumn = 0; iColumn < Columns; iColumn++)
                    {
                        NewMatrix[iRow, iColumn] = NewMatrix[iRow, iColumn] + AConst;
                    }
                }
            }
            else
            {
                return false;
            }
            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxAddConstantInPlace(Double[,] AMatrix, Double AConst)
        {
            if (AMatrix == null)
            {
                return false;
            }

            int iRow;
            int iColumn;
            int Rows;
            int Columns;

            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);

            // Changes the caller's array directly and allocates nothing, so any other reference to
            // the same array sees the new values.
            for (iRow = 0; iRow < Rows; iRow++)
            {
                for (iColumn = 0; iColumn < Columns; iColumn++)
                {
                    AMatrix[iRow, iColumn] = AMatrix[iRow, iColumn] + AConst;
                }
            }
            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxAddScaledMatrixInPlace(Double[,] AMatrix, Double[,] BMatrix, Double BConst)
        {
            if (AMatrix == null
             || BMatrix == null)
            {
                return false;
            }

            int Rows = AMatrix.GetLength(0);
            int Columns = AMatrix.GetLength(1);

            // B must match A in both dimensions. Otherwise A is left unchanged and false is
            // returned.
            if (Rows != BMatrix.GetLength(0))
            {
                return false;
            }
            if (Columns != BMatrix.GetLength(1))
            {
                return false;
            }

            // Computes A = A + BConst*B element by element inside AMatrix itself. With BConst -1
            // this subtracts B, so {5,7} minus {1,2} gives {4,5}.
            for (int iRow = 0; iRow < Rows; iRow++)
            {
                for (int iColumn = 0; iColumn < Columns; iColumn++)
                {
                    AMatrix[iRow, iColumn] = AMatrix[iRow, iColumn] + BConst * BMatrix[iRow, iColumn];
                }
            }
            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxMultiplyConstant(Double[,] AMatrix, Double AConst, out Double[,] NewMatrix)
        {
            NewMatrix = null;
            if (AMatrix == null)
            {
                return false;
            }
            int iRow;
            int iColumn;
            int Rows;
            int Columns;

            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);

            // Scales a clone by AConst. A constant of 0 gives an all-zero matrix of the same
            // shape.
            if (MtxClone(AMatrix, out NewMatrix))
            {
                for (iRow = 0; iRow < Rows; iRow++)
                {
                    for (iColumn = 0; iColumn < Columns; iColumn++)
                    {
                        NewMatrix[iRow, iColumn] = NewMatrix[iRow, iColumn] * AConst;
                    }
                }
            }
            else
            {
                return false;
            }
            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxMultiplyConstantInPlace(Double[,] AMatrix, Double AConst)
        {
            if (AMatrix == null)
            {
                return false;
            }

            int iRow;
            int iColumn;
            int Rows;
            int Columns;

            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);

            // Scales AMatrix itself without cloning, so the original values are overwritten.
            for (iRow = 0; iRow < Rows; iRow++)
            {
                for (iColumn = 0; iColumn < Columns; iColumn++)
                {
                    AMatrix[iRow, iColumn] = AMatrix[iRow, iColumn] * AConst;
                }
            }
            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxDivideConstant(Double[,] AMatrix, Double AConst, out Double[,] NewMatrix)
        {
            NewMatrix = null;
            if (AMatrix == null)
            {
                return false;
            }
            int iRow;
            int iColumn;
            int Rows;
            int Columns;

            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);

            // Divides a clone by AConst using ordinary floating-point division. An AConst of 0
            // yields infinities or NaN instead of failing, and the method still returns true.
            if (MtxClone(AMatrix, out NewMatrix))
            {
                for (iRow = 0; iRow < Rows; iRow++)
                {
                    for (iColumn = 0; iColumn < Columns; iColumn++)
                    {
                        NewMatrix[iRow, iColumn] = NewMatrix[iRow, iColumn] / AConst;
                    }
                }
            }
            else
            {
                return false;
            }
            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxDivideConstantInPlace(Double[,] AMatrix, Double AConst)
        {
            if (AMatrix == null)
            {
                return false;
            }

            int iRow;
            int iColumn;
            int Rows;
            int Columns;

            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);

            // Divides AMatrix in place. Each call from EigenAnalysis passes a divisor that has
            // already been changed from 0 to 1.
            for (iRow = 0; iRow < Rows; iRow++)
            {
                for (iColumn = 0; iColumn < Columns; iColumn++)
                {
                    AMatrix[iRow, iColumn] = AMatrix[iRow, iColumn] / AConst;
                }
            }
            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxElementDivide(Double[,] AMatrix, Double[,] BMatrix, out Double[,] NewMatrix)
        {
            NewMatrix = null;
            if (AMatrix == null
             || BMatrix == null)
            {
                return false;
            }
            int iRow;
            int iColumn;
            int Rows;
            int Columns;

            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);

            // Both matrices must have the same shape, checked one dimension at a time.
            if (Rows != BMatrix.GetLength(0))
            {
                return false;
            }
            if (Columns != BMatrix.GetLength(1))
            {
                return false;
            }

            NewMatrix = new Double[Rows, Columns];
            for (iRow = 0; iRow < Rows; iRow++)
            {
                for (iColumn = 0; iColumn < Columns; iColumn++)
                {
                    // Where the divisor element is exactly zero, the result element is set to 0
                    // instead of an infinity or NaN. So {6,5} divided by {3,0} gives {2,0}.
                    if (BMatrix[iRow, iColumn] == 0)
                    {
                        NewMatrix[iRow, iColumn] = 0;
                    }
                    else
                    {
                        NewMatrix[iRow, iColumn] = AMatrix[iRow, iColumn] / BMatrix[iRow, iColumn];
                    }
                }
            }
            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxElementMultiply(Double[,] AMatrix, Double[,] BMatrix, out Double[,] NewMatrix)
        {
            NewMatrix = null;
            if (AMatrix == null
             || BMatrix == null)
            {
                return false;
            }
            int iRow;
            int iColumn;
            int Rows;
            int Columns;

            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);

            if (Rows != BMatrix.GetLength(0))
            {
                return false;
            }
            if (Columns != BMatrix.GetLength(1))
            {
                return false;
            }

            // Each result cell is the product of the two cells at the same position. For example,
            // {2,3} times {4,5} gives {8,15}.
            NewMatrix = new Double[Rows, Columns];
            for (iRow = 0; iRow < Rows; iRow++)
            {
                for (iColumn = 0; iColumn < Columns; iColumn++)
                {
                    NewMatrix[iRow, iColumn] = AMatrix[iRow, iColumn] * BMatrix[iRow, iColumn];
                }
            }
            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxAdd(Double[,] AMatrix, Double AConst, Double[,] BMatrix, Double BConst, out Double[,] NewMatrix)
        {
            NewMatrix = null;
            if (AMatrix == null)
            {
                return false;
            }
            int iRow;
            int iColumn;
            int Rows;
            int Columns;

            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);

            // B must match A in both dimensions before anything is allocated.
            if (Rows != BMatrix.GetLength(0))
            {
                return false;
            }
            if (Columns != BMatrix.GetLength(1))
            {
                return false;
            }

            // Builds the linear combination AConst*A + BConst*B in a new array; EigenAnalysis
            // passes 1 and -1 to subtract. For example, AConst 2, BConst -1, A {3} and B {1} give
            // {5}.
            NewMatrix = new Double[Rows, Columns];
            for (iRow = 0; iRow < Rows; iRow++)
            {
                for (iColumn = 0; iColumn < Columns; iColumn++)
                {
                    NewMatrix[iRow, iColumn] = AConst * AMatrix[iRow, iColumn] + BConst * BMatrix[iRow, iColumn];
                }
            }
            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxMultiply(Double[,] LeftMatrix, Double[,] RightMatrix, out Double[,] NewMatrix)
        {
            NewMatrix = null;
            if (LeftMatrix == null)
            {
                return false;
            }
            if (RightMatrix == null)
            {
                return false;
            }

            int iRow;
            int iColumn;
            int iTemp;
            int LeftRows;
            int LeftColumns;
            int RightRows;
            int RightColumns;

            LeftRows = LeftMatrix.GetLength(0);
            LeftColumns = LeftMatrix.GetLength(1);
            RightRows = RightMatrix.GetLength(0);
            RightColumns = RightMatrix.GetLength(1);

            // The inner dimensions must agree: an L by K matrix times a K by M matrix gives an L
            // by M result.
            if (LeftColumns != RightRows)
            {
                return false;
            }

            NewMatrix = new Double[LeftRows, RightColumns];
            for (iRow = 0; iRow < LeftRows; iRow++)
            {
                for (iColumn = 0; iColumn < RightColumns; iColumn++)
                {
                    NewMatrix[iRow, iColumn] = 0;
                    // Each cell is the dot product of row iRow of the left matrix with column
                    // iColumn of the right one, accumulated directly in the result cell. For
                    // example, row {1,2} times column {3,4} gives 1*3 + 2*4 = 11.
                    for (iTemp = 0; iTemp < LeftColumns; iTemp++)
                    {
                        NewMatrix[iRow, iColumn] = NewMatrix[iRow, iColumn] + LeftMatrix[iRow, iTemp] * RightMatrix[iTemp, iColumn];
                    }
                }
            }
            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxMultiply(Double[] LeftMatrix, Double[,] RightMatrix, out Double[,] NewMatrix)
        {
            NewMatrix = null;
            if (LeftMatrix == null)
            {
                return false;
            }
            if (RightMatrix == null)
            {
                return false;
            }

            int iRow;
            int iColumn;
            int iTemp;
            int LeftRows; 
            int LeftColumns;
            int RightRows;
            int RightColumns;

            // The left vector is treated as one row. Its length must equal the right matrix's row
            // count, and the result is a 1 by RightColumns matrix.
            LeftRows = 1;
            LeftColumns = LeftMatrix.GetLength(0);
            RightRows = RightMatrix.GetLength(0);
            RightColumns = RightMatrix.GetLength(1);

            if (LeftColumns != RightRows)
            {
                return false;
            }

            NewMatrix = new Double[LeftRows, RightColumns];
            iRow = 0;
            // Only one result row exists, so iRow stays 0 and each column is the dot product of
            // the vector with that column of the right matrix.
            for (iColumn = 0; iColumn < RightColumns; iColumn++)
            {
                NewMatrix[iRow, iColumn] = 0;
                for (iTemp = 0; iTemp < LeftColumns; iTemp++)
                {
                    NewMatrix[iRow, iColumn] = NewMatrix[iRow, iColumn] + LeftMatrix[iTemp] * RightMatrix[iTemp, iColumn];
                }
            }
            return true;
        }

        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxMultiply(Double[,] LeftMatrix, Double[] RightMatrix, out Double[,] NewMatrix)
        {
            NewMatrix = null;
            if (LeftMatrix == null)
            {
                return false;
            }
            if (RightMatrix == null)
            {
                return false;
            }

            int iRow;
            int iColumn;
            int iTemp;
            int LeftRows; 
            int LeftColumns;
            int RightRows;
            int RightColumns;

            LeftRows = LeftMatrix.GetLength(0);
            LeftColumns = LeftMatrix.GetLength(1);
            RightRows = RightMatrix.GetLength(0);
            // The right vector acts as a single column. Its length must equal the left matrix's
            // column count, and the result is LeftRows by 1.
            RightColumns = 1;

            if (LeftColumns != RightRows)
            {
                return false;
            }

            NewMatrix = new Double[LeftRows, RightColumns];
            for (iRow = 0; iRow < LeftRows; iRow++)
            {
                // With one result column, iColumn is fixed at 0 and the block below runs once per
                // row, forming that row's dot product with the vector.
                iColumn = 0;
                {
                    NewMatrix[iRow, iColumn] = 0;
                    for (iTemp = 0; iTemp < LeftColumns; iTemp++)
                    {
                        NewMatrix[iRow, iColumn] = NewMatrix[iRow, iColumn] + LeftMatrix[iRow, iTemp] * RightMatrix[iTemp];
                    }
                }
            }
            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxExpandedMultiply(Double[,] LeftMatrix, Double[,] RightMatrix, out Double[,] NewMatrix)
        {
            NewMatrix = null;
            if (LeftMatrix == null)
            {
                return false;
            }
            if (RightMatrix == null)
            {
                return false;
            }

            int iRow;
            int iColumn;
            int LeftRows;
            int LeftColumns;
            int RightRows;
            int RightColumns;

            LeftRows = LeftMatrix.GetLength(0);
            LeftColumns = LeftMatrix.GetLength(1);
            RightRows = RightMatrix.GetLength(0);
            RightColumns = RightMatrix.GetLength(1);

            // The call is accepted when Left's row count or column count matches Right's row
            // count, and Left is a single row or a single column. The values of Left then scale
            // the rows of Right, as multiplying by a diagonal matrix built from Left would.
            if ((LeftRows != RightRows) && (LeftColumns != RightRows))
            {
                return false;
            }

            if ((LeftRows != 1) && (LeftColumns != 1))
            {
                return false;
            }

            // The result always has the shape of Right.
            NewMatrix = new Double[RightRows, RightColumns];

            // If Left's row count equals Right's, Left is read as a column and row iRow of Right
            // is scaled by Left[iRow,0]. Otherwise Left is read as a row and Left[0,iRow] is used.
            // For example, Left as the column {2,3} with Right [[1,1],[1,1]] gives [[2,2],[3,3]].
            if (LeftRows == RightRows)
            {
                for (iRow = 0; iRow < RightRows; iRow++)
                {
                    for (iColumn = 0; iColumn < RightColumns; iColumn++)
                    {
                        NewMatrix[iRow, iColumn] = LeftMatrix[iRow, 0] * RightMatrix[iRow, iColumn];
                    }
                }
            }
            else
            {
                for (iRow = 0; iRow < RightRows; iRow++)
                {
                    for (iColumn = 0; iColumn < RightColumns; iColumn++)
                    {
                        NewMatrix[iRow, iColumn] = LeftMatrix[0, iRow] * RightMatrix[iRow, iColumn];
                    }
                }
            }

            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxCreateDiagonal(Double[,] AMatrix, out Double[,] NewMatrix)
        {
            NewMatrix = null;
            if (AMatrix == null)
            {
                return false;
            }
            int iRow;
            int Rows;
            int Columns;

            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);

            // Only a square input is accepted.
            if (Rows != Columns)
            {
                return false;
            }

            // The result is the main diagonal read out as a 1 by N row: [[1,2],[3,4]] gives {1,4}.
            // MtxSquareInverse takes its scale factors from this row.
            NewMatrix = new Double[1, Columns];
            for (iRow = 0; iRow < Columns; iRow++)
            {
                NewMatrix[0, iRow] = AMatrix[iRow, iRow];
            }
            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxSquareDiagonal(Double[,] AMatrix, out Double[,] NewMatrix)
        {
            NewMatrix = null;
            if (AMatrix == null)
            {
                return false;
            }
            int iColumn;
            int iRow;
            int Rows;
            int Columns;

            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);

            if (Rows != Columns)
            {
                return false;
            }

            // Keeps only the main diagonal of a square matrix at full size and sets every other
            // cell to zero, so [[1,2],[3,4]] gives [[1,0],[0,4]]. The loop names are swapped, but
            // each cell is visited once either way.
            NewMatrix = new Double[Rows, Columns];
            for (iRow = 0; iRow < Columns; iRow++)
            {
                for (iColumn = 0; iColumn < Rows; iColumn++)
                {
                    if (iRow == iColumn)
                    {
                        NewMatrix[iColumn, iRow] = AMatrix[iColumn, iRow];
                    }
                    else
                    {
                        NewMatrix[iColumn, iRow] = 0;
                    }
                }
            }
            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxSquareInverse(Double[,] AMatrix, out Double[,] NewMatrix, out int ErrorParam)
        {
            // ErrorParam stays -1 unless a zero pivot is met. In that case it holds the index
            // recorded by the last zero pivot found.
            ErrorParam = -1;

            NewMatrix = null;
            if (AMatrix == null)
            {
                return false;
            }
            int iColumn, iRow, iTemp, iIndex, iIndex2, iIndex3;
            int Code = 0;
            int N = AMatrix.GetLength(0);

            int Columns = AMatrix.GetLength(1);

            if (N != Columns)
            {
                return false;
            }

            // Works on a clone, so AMatrix is not changed. AMatrix is already known to be non-null
            // here, so the clone's flag is not needed.
            MtxClone(AMatrix, out NewMatrix);

            Double DTemp;
            Double Temp;

            Double[,] DiagMatrix;
            Double[,] NormMatrix;

            if (MtxCreateDiagonal(NewMatrix, out DiagMatrix) == false)
            {
                return false;
            }
            // Turns each diagonal entry d into the scale sqrt(d). A diagonal of 0 gets scale 1 so
            // that the divisions below stay defined. For diagonal {4,9} the scales are {2,3}.
            for (iColumn = 0; iColumn < N; iColumn++)
            {
                DTemp = Math.Sqrt(DiagMatrix[0, iColumn]);
                if (DTemp <= 0)
                {
                    DTemp = 1;
                }
                DiagMatrix[0, iColumn] = DTemp;
            }

            // NormMatrix[i,j] is s_i*s_j, and each working cell is divided by it. With scales
            // {2,3}, cell (0,1) is divided by 6, and any positive diagonal becomes 1. The final
            // loop divides the inverse by the same matrix to undo this scaling.
            MtxCreate(N, N, 0, out NormMatrix);
            for (iColumn = 0; iColumn < N; iColumn++)
            {
                DTemp = DiagMatrix[0, iColumn];
                for (iRow = 0; iRow < N; iRow++)
                {
                    Temp = DTemp * DiagMatrix[0, iRow];
                    NormMatrix[iColumn, iRow] = Temp;
                    NewMatrix[iColumn, iRow] = NewMatrix[iColumn, iRow] / Temp;
                }
            }

            Double[,] aij;

            // Forward elimination over the upper triangle only. For each pivot row k, aij row k
            // receives that row divided by its pivot, and row k+1 is then reduced by the
            // contributions of rows 0 to k through those multipliers. Cells below the diagonal are
            // never read, so the input is treated as symmetric, as the A^T A and A A^T products
            // built by PreInverse and PostInverse are.
            MtxCreate(N, N, 0, out aij);
            for (iColumn = 0; iColumn < N; iColumn++)
            {
                DTemp = NewMatrix[iColumn, iColumn];
                iIndex = iColumn + 1;
                for (iRow = iIndex; iRow < N; iRow++)
                {
                    // A zero pivot does not stop the run. Code becomes 1, ErrorParam records the
                    // row, and the fixed constant is stored as the multiplier so the remaining
                    // steps still complete. The method then reports false at the end.
                    if (DTemp != 0)
                    {
                        aij[iColumn, iRow] = NewMatrix[iColumn, iRow] / DTemp;
                    }
                    else
                    {
                        Code = 1;
                        ErrorParam = iColumn;
                        aij[iColumn, iRow] = -0.49E+02;
                    }
                    // The update of cell (k+1, j) uses the multipliers in column k+1 of aij. Those
                    // were filled by earlier pivots, and aij[k,k+1] is set on the first pass of
                    // this j loop because j starts at k+1.
                    Temp = 0;
                    for (iTemp = 0; iTemp <= iColumn; iTemp++)
                    {
                        Temp += aij[iTemp, iIndex] * NewMatrix[iTemp, iRow];
                    }
                    NewMatrix[iIndex, iRow] = NewMatrix[iIndex, iRow] - Temp;
                }
            }
            // The last pivot is never used as a divisor in the loop above, so it is tested here.
            // Its reciprocal is the bottom-right entry of the scaled inverse, where the back
            // substitution starts.
            DTemp = NewMatrix[N - 1, N - 1];
            if (DTemp != 0)
            {
                NewMatrix[N - 1, N - 1] = 1 / DTemp;
            }
            else
            {
                Code = 2;
                ErrorParam = N - 1;
                NewMatrix[N - 1, N - 1] = -0.49E+02;
            }
            // Back substitution, one row r = N-1-iColumn per pass. It computes X[r,m] for m from
            // r-1 down to 0 as minus the sum of aij[m,t]*X[r,t] over t greater than m, and mirrors
            // each value into X[m,r]. It then finishes the diagonal entry X[r-1,r-1]. Every entry
            // a sum needs was produced in an earlier pass or earlier in the same pass.
            for (iColumn = 0; iColumn < N - 1; iColumn++)
            {
                iRow = N - 1 - iColumn;
                iIndex = iColumn;
                for (iIndex2 = iIndex; iIndex2 < N - 1; iIndex2++)
                {
                    iIndex3 = N - 1 - iIndex2;
                    DTemp = 0;
                    for (iTemp = iIndex3; iTemp <= N - 1; iTemp++)
                    {
                        DTemp = DTemp - aij[iIndex3 - 1, iTemp] * NewMatrix[iRow, iTemp];
                    }
                    NewMatrix[iRow, iIndex3 - 1] = DTemp;
                    NewMatrix[iIndex3 - 1, iRow] = DTemp;
                }
                // Temp1 is the pivot the elimination left on the diagonal. Its reciprocal minus
                // the accumulated sum gives the diagonal of the scaled inverse. A zero pivot sets
                // Code 3 and stores the fixed constant instead.
                Double Temp1 = NewMatrix[iRow - 1, iRow - 1];
                Temp = 0;
                for (iTemp = iRow; iTemp <= N - 1; iTemp++)
                {
                    Temp = Temp + aij[iRow - 1, iTemp] * NewMatrix[iRow - 1, iTemp];
                }
                if (Temp1 != 0)
                {
                    NewMatrix[iRow - 1, iRow - 1] = 1 / Temp1 - Temp;
                }
                else
                {
                    Code = 3;
                    ErrorParam = iRow - 1;
                    NewMatrix[iRow - 1, iRow - 1] = -0.49E+02;
                }
            }
            // Undoes the initial scaling: dividing by s_i*s_j turns the inverse of the scaled
            // matrix back into the inverse of the original. For a 1 by 1 input {4}, the scale is
            // 2, the scaled value is 1, its reciprocal is 1, and dividing by 4 gives 0.25.
            for (iRow = 0; iRow < N; iRow++)
            {
                for (iColumn = 0; iColumn < N; iColumn++)
                {
                    NewMatrix[iRow, iColumn] = NewMatrix[iRow, iColumn] / NormMatrix[iRow, iColumn];
                }
            }
            // Any zero pivot makes the method return false. NewMatrix still holds the completed
            // array, with the fixed constant in the affected cells.
            if (Code > 0)
            {
                return false;
            }
            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean MtxSquareInverse(Double[,] AMatrix, out Double[,] NewMatrix)
        {
            // Convenience form that discards the pivot index reported by the three-argument
            // version.
            int ErrorParam;
            return MtxSquareInverse(AMatrix, out NewMatrix, out ErrorParam);
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean PreInverse(Double[,] AMatrix, out Double[,] NewMatrix, out int ErrorParam)
        {
            NewMatrix = null;
            ErrorParam = -1;
            if (AMatrix == null)
            {
                return false;
            };
            Double[,] TempMatrix0 = null;
            Double[,] TempMatrix1 = null;
            Double[,] TempMatrix2 = null;
            int Rows = AMatrix.GetLength(0);
            int Columns = AMatrix.GetLength(1);

            // Needs at least as many rows as columns, as a tall design matrix has. Then A^T A is
            // Columns by Columns and can be inverted.
            if (Rows < Columns)
            {
                return false;
            }

            Boolean BoolResult;

            // Forms (A^T A)^-1 A^T, a Columns by Rows left inverse: multiplying it onto A from the
            // left gives the identity when A^T A is invertible. Each step runs only if the
            // previous one succeeded. A failed inversion leaves NewMatrix null, with ErrorParam
            // carrying the zero-pivot index.
            BoolResult = MtxTranspose(AMatrix, out TempMatrix0);
            if (BoolResult)
            {
                BoolResult = MtxMultiply(TempMatrix0, AMatrix, out TempMatrix1);
            }
            if (BoolResult)
            {
                BoolResult = MtxSquareInverse(TempMatrix1, out TempMatrix2, out ErrorParam);
            }
            if (BoolResult)
            {
                BoolResult = MtxMultiply(TempMatrix2, TempMatrix0, out NewMatrix);
            }

            return BoolResult;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean PreInverse(Double[,] AMatrix, out Double[,] NewMatrix)
        {
            // Discards the pivot index from the three-argument version.
            int ErrorParam;

            return PreInverse(AMatrix, out NewMatrix, out ErrorParam);
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean PostInverse(Double[,] AMatrix, out Double[,] NewMatrix, out int ErrorParam)
        {
            ErrorParam = -1;
            NewMatrix = null;

            if (AMatrix == null)
            {
                return false;
            }
            Double[,] TempMatrix0 = null;
            Double[,] TempMatrix1 = null;
            Double[,] TempMatrix2 = null;

            int Rows = AMatrix.GetLength(0);
            int Columns = AMatrix.GetLength(1);

            // Needs no more rows than columns. A square matrix is handed straight to
            // MtxSquareInverse, so no products are formed for it.
            if (Rows > Columns)
            {
                return false;
            }
            if (Rows == Columns)
            {
                return MtxSquareInverse(AMatrix, out NewMatrix, out ErrorParam);
            }
            Boolean BoolResult;
            // For a wide matrix, forms A^T (A A^T)^-1, a Columns by Rows right inverse: A times it
            // gives the identity when A A^T is invertible. The chain stops at the first step that
            // fails.
            BoolResult = MtxTranspose(AMatrix, out TempMatrix0);
            if (BoolResult)
            {
                BoolResult = MtxMultiply(AMatrix, TempMatrix0, out TempMatrix1);
            }
            if (BoolResult)
            {
                BoolResult = MtxSquareInverse(TempMatrix1, out TempMatrix2, out ErrorParam);
            }
            if (BoolResult)
            {
                BoolResult = MtxMultiply(TempMatrix0, TempMatrix2, out NewMatrix);
            }

            return BoolResult;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean PostInverse(Double[,] AMatrix, out Double[,] NewMatrix)
        {
            int ErrorParam;
            return PostInverse(AMatrix, out NewMatrix, out ErrorParam);
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean SimpleLLS(Double[] XVector, Double[] YVector, out Double Intercept, out Double Slope)
        {
            Boolean Result = false;
            Intercept = 0;
            Slope = 0;
            if (XVector == null)
            {
                return Result;
            }
            if (YVector == null)
            {
                return Result;
            }
            // Both vectors must exist and have the same length. Otherwise Intercept and Slope stay
            // 0 and false is returned.
            if (XVector.GetLength(0) != YVector.GetLength(0))
            {
                return Result;
            }


            int Rows = XVector.GetLength(0);
            // Builds the design matrix from a column of ones, for the intercept, next to the X
            // values, with Y as a column. The fit then solves [1 x] b = y in the least-squares
            // sense.
            Double[,] xmat = new Double[Rows, 2];
            Double[,] ymat = new Double[Rows, 1];
            Double[,] InvMatrix;

            for (int iRow = 0; iRow < Rows; iRow++)
            {
                xmat[iRow, 0] = 1;
                xmat[iRow, 1] = XVector[iRow];
                ymat[iRow, 0] = YVector[iRow];
            }
            // Computes b = (X^T X)^-1 X^T y through PreInverse; b[0] is the intercept and b[1] the
            // slope. For X {0,1,2} and Y {1,3,5}, X^T X is [[3,3],[3,5]] and X^T y is {9,13}, so b
            // = {1,2} and y = 1 + 2x. With fewer than two points, PreInverse rejects the design
            // matrix because it has fewer rows than columns.
            Result = PreInverse(xmat, out InvMatrix);
            if (Result)
            {
                Double[,] bmat;
                Result = MtxMultiply(InvMatrix, ymat, out bmat);
                if (Result)
                {
                    Intercept = bmat[0, 0];
                    Slope = bmat[1, 0];
                }
                bmat = null;
            }
            InvMatrix = null;
            xmat = null;
            ymat = null;
            return Result;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        private static Boolean LargestSum(Double[,] ArrayObj,
                                          int  Index,
                                          int DataType, 
                                          out Double SumEigen,
                                          out Double[,] NewArray)

        {
            // iRaw and Corelation are the DataType codes that select a diagonal total. Any other
            // code sums the squares of every entry instead.
            int iRaw = 1;
            int Corelation = 2;

            int LeftRows;
            int LeftColumns;
            int LargeIndex = 0;
            int iRow;
            int iColumn;

            LeftRows = ArrayObj.GetLength(0);
            LeftColumns = ArrayObj.GetLength(1);

            Double Value;
            Double ValueD;
            Double SSquared;
            Double LargeValue = 0;

            SumEigen = 0;

            // NewArray is sized before any work, so a matrix with no rows yields an empty column,
            // SumEigen 0, and true.
            NewArray = new Double[LeftRows, 1];

            if (NewArray.Length > 0)
            {
                // For each column, SSquared is its squared length and ValueD its diagonal entry,
                // which stays 0 when the column index is past the last row. The column with the
                // largest squared length wins. On ties the earliest column is kept, since the
                // comparison is strictly greater.
                for (iColumn = 0; iColumn < LeftColumns; iColumn++)
                {
                    ValueD = 0;
                    SSquared = 0;
                    for (iRow = 0; iRow < LeftRows; iRow++)
                    {
                        Value = ArrayObj[iRow, iColumn];
                        if (iColumn == iRow)
                        {
                            ValueD = Value;
                        }
                        SSquared = SSquared + Value * Value;
                    }
                    if (iColumn == 0)
                    {
                        LargeIndex = iColumn;
                        LargeValue = SSquared;
                    }
                    else
                    {
                        if (SSquared > LargeValue)
                        {
                            LargeIndex = iColumn;
                            LargeValue = SSquared;
                        }
                    }
                    // SumEigen totals either the diagonal, giving the trace for codes 1 and 2, or
                    // every squared entry, giving the squared Frobenius norm for other codes.
                    // EigenAnalysis keeps the first call's value as the total its percent stop is
                    // measured against.
                    if ((DataType == iRaw) || (DataType == Corelation))
                    {
                        SumEigen = SumEigen + ValueD;
                    }
                    else
                    {
                        SumEigen = SumEigen + SSquared;
                    }
                }
                // A non-negative Index overrides the choice and selects that column directly.
                // EigenAnalysis passes -1, so the largest column is used there.
                if (Index >= 0)
                {
                    LargeIndex = Index;
                }
                // The chosen column is copied out as a Rows by 1 matrix and serves as the starting
                // vector of the power iteration.
                for (iRow = 0; iRow < LeftRows; iRow++)
                {
                    NewArray[iRow, 0] = ArrayObj[iRow, LargeIndex];
                }
            }
            return true;
        }
        //======================================================
        // Matrix level functions
        //======================================================
        public static Boolean EigenAnalysis(Double[,] AMatrix, int NumEigens, Double PercentVariance, int DataType, out Double[,] UArray, out Double[,] BArray, out Double[,] Eigen, out Double EigenSum, out int EigensRtd)
        {
            // Every out value is set up front, so an early return leaves zero counts and null
            // arrays.
            EigensRtd = 0;
            EigenSum = 0;

            UArray = null;
            BArray = null;
            Eigen = null;


            if (AMatrix == null)
            {
                return false;
            }
            Boolean Result = true;
            Boolean Flag = false;
            int iEig;
            int Count = 0;

            int Rows;
            int Columns;

            Rows = AMatrix.GetLength(0);
            Columns = AMatrix.GetLength(1);

            double CurrentPercent = 0;
            double Eig = 0;
            double EigI;
            double Trs;
            double Lambda;
            double UB;
            double Variance;
            Double[,] TempMatrix = null;
            Double[,] MMatrix;
            Double[,] TempUMatrix;
            Double[,] RMatrix = null;
            Double[,] TempBMatrix = null;
            Double[,] TempMatrix2 = null;
            Double[,] NewMatrix = null;
            // For DataType, codes 1 and 2 expect a square matrix and report the square roots of
            // the converged values, and code 3 stores the left vectors without normalising them.
            // Toler is the squared-length floor below which a search stops, and Tol1 is the
            // relative change treated as converged.
            int Raw = 1;
            int Corelation = 2;
            int Covariance = 3;
            Double Toler = 0.0000000000000001;
            Double Tol1 = 0.0000000001;

            // PercentVariance is given in percent; it is capped at 100 and turned into a fraction,
            // so 90 becomes 0.9.
            if (PercentVariance > 100)
            {
                PercentVariance = 100;
            }
            PercentVariance = PercentVariance / 100;

            // Raw and correlation input must be square. A non-square input makes Result false, and
            // every output stays null.
            if ((DataType == Raw) || (DataType == Corelation))
            {
                if (Rows != Columns)
                {
                    Result = false;
                }
            }

            if (Result)
            {
                Result = MtxClone(AMatrix, out TempMatrix);
            }
            if (Result)
            {
                // The outputs are sized for NumEigens up front and trimmed at the end if fewer are
                // found. UArray holds the left vectors (Rows long), BArray the right vectors
                // (Columns long), and Eigen one value per vector.
                UArray = new Double[Rows, NumEigens];
                BArray = new Double[Columns, NumEigens];
                Eigen = new Double[1, NumEigens];

                CurrentPercent = 0;
                // Each pass extracts one component from TempMatrix. That working copy is deflated
                // after every pass, so the next pass finds the next-largest component.
                for (iEig = 0; iEig < NumEigens; iEig++)
                {
                    if ((Result == false) || (Flag))
                    {
                        break;
                    }
                    Count = 0;
                    // The start vector is the column with the largest squared length. The first
                    // call's SumEigen is saved as EigenSum, the total that the percent test below
                    // compares against.
                    Result = LargestSum(TempMatrix, -1, DataType, out EigI, out MMatrix);
                    if (iEig == 0)
                    {
                        EigenSum = EigI;
                    }
                    if (Result)
                    {
                        Result = MtxTranspose(MMatrix, out RMatrix);
                    }
                    if (Result)
                    {
                        // Eig starts as the squared length of the start vector, and RMatrix is
                        // that vector as a 1 by Rows row.
                        Result = MtxDotProduct(RMatrix, RMatrix, out Eig);
                    }
                    Boolean Loop = true;
                    // Power iteration: b = r times A is scaled and normalised, then m = A times b
                    // gives the next vector, with Eig = |m|^2. Each round applies A^T A to b. So b
                    // approaches the leading right singular vector and Eig the square of the
                    // leading singular value; for a symmetric matrix these are the top eigenvector
                    // and the squared eigenvalue of largest magnitude.
                    while (Loop && Result)
                    {
                        TempMatrix2 = null;
                        TempBMatrix = null;

                        // TempBMatrix is r times A, a 1 by Columns row.
                        Result = MtxMultiply(RMatrix, TempMatrix, out TempBMatrix);
                        if (Result)
                        {

                            // Dividing by Eig only controls the size of b before it is normalised.
                            // A zero Eig is replaced by 1 to avoid dividing by zero.
                            if (Eig == 0)
                            {
                                Trs = 1;
                            }
                            else
                            {
                                Trs = Eig;
                            }
                            MtxDivideConstantInPlace(TempBMatrix, Trs);
                            MtxDotProduct(TempBMatrix, TempBMatrix, out Lambda);
                            // Scaling b to unit length makes |A b|^2 a comparable estimate from
                            // one pass to the next. A zero-length b is divided by 1 and left as it
                            // is.
                            Trs = Math.Sqrt(Lambda);
                            if (Trs == 0)
                            {
                                Trs = 1;
                            }
                            MtxDivideConstantInPlace(TempBMatrix, Trs);
                            Result = MtxTranspose(TempBMatrix, out TempMatrix2);
                        }
                        if (Result)
                        {
                            MMatrix = null;
                            RMatrix = null;
                            // MMatrix becomes A times b as a Rows by 1 column, and RMatrix becomes
                            // its transpose for the next round.
                            Result = MtxMultiply(TempMatrix, TempMatrix2, out MMatrix);
                        }
                        if (Result)
                        {
                            Result = MtxTranspose(MMatrix, out RMatrix);
                        }
                        if (Result)
                        {
                            // UB keeps the previous estimate. A new Eig below Toler means nothing
                            // is left in this direction, and the loop exits. Otherwise the loop
                            // ends when the change is under Tol1 times Eig (under 1e-9 when Eig is
                            // 10), or after 51 passes that did not converge.
                            UB = Eig;
                            MtxDotProduct(RMatrix, RMatrix, out Eig);
                            if (Eig < Toler)
                            {
                                Loop = false;
                                break;
                            }
                            Variance = Math.Abs(Eig - UB);
                            Trs = Eig * Tol1;
                            if (Variance < Trs)
                            {
                                Loop = false;
                            }
                            else
                            {
                                Count++;
                                if (Count > 50)
                                {
                                    Loop = false;
                                }
                            }
                        }
                    }
                    // Deflation: MMatrix times TempBMatrix is the rank-one outer product of m
                    // (Rows by 1) and b (1 by Columns). Subtracting it from TempMatrix removes the
                    // found component, since b has unit length and m = A b.
                    if (Result)
                    {
                        Result = MtxMultiply(MMatrix, TempBMatrix, out NewMatrix);
                    }
                    if (Result)
                    {
                        Result = MtxAdd(TempMatrix, 1, NewMatrix, -1, out TempMatrix2);
                        NewMatrix = null;
                    }
                    if (Result)
                    {
                        // The deflated matrix replaces TempMatrix for the next pass.
                        TempMatrix = TempMatrix2;
                        if (UArray.Length > 0)
                        {
                            // Unless DataType is 3, m is divided by its length sqrt(Eig) so that
                            // the stored left vector has unit length; with code 3 it keeps its
                            // length. The unit vector b is stored in BArray as a column.
                            Trs = Math.Sqrt(Eig);
                            if (Trs == 0)
                            {
                                Trs = 1;
                            }
                            if (DataType != Covariance)
                            {
                                MtxDivideConstantInPlace(MMatrix, Trs);
                            }
                            MtxReplaceColumn(UArray, MMatrix, iEig);
                        }
                        MMatrix = null;
                        RMatrix = null;
                        if (BArray != null)
                        {
                            MtxTranspose(TempBMatrix, out TempMatrix2);
                            MtxReplaceColumn(BArray, TempMatrix2, iEig);
                        }
                        TempBMatrix = null;
                        TempMatrix2 = null;
                        EigensRtd++;
                        // For codes 1 and 2, Eig is a squared value and is replaced by its square
                        // root, so an eigenvalue of 4 arrives as Eig 16 and is stored as 4. This
                        // keeps it on the same footing as the trace in EigenSum. Other codes store
                        // Eig unchanged, matching their sum-of-squares total.
                        if ((DataType == Raw) || (DataType == Corelation))
                        {
                            if (Eig < 0)
                            {
                                Eig = 0;
                            }
                            else
                            {
                                Eig = Math.Sqrt(Eig);
                            }
                        }
                        if (Eigen != null)
                        {
                            MtxReplaceElement(Eigen, Eig, 0, iEig);
                        }

                        // CurrentPercent accumulates the stored values, and once it exceeds the
                        // fraction of EigenSum, Flag ends the outer loop early. For example,
                        // EigenSum 10 with 90 percent stops once the running total passes 9.
                        CurrentPercent += Eig;
                        if (CurrentPercent > EigenSum * PercentVariance)
                        {
                            Flag = true;
                            break;
                        }
                    }
                }
            }
            TempMatrix = null;
            MMatrix = null;
            RMatrix = null;
            TempBMatrix = null;
            TempMatrix2 = null;

            // When fewer than NumEigens components were kept, columns from EigensRtd on are
            // removed from each output, with the end bound cut back to the last column by
            // MtxDeleteColumns. If EigensRtd is 0, that range covers every column, so the call
            // succeeds with a null array.
            if (Result)
            {
                if (EigensRtd < NumEigens)
                {
                    Result = MtxDeleteColumns(UArray, EigensRtd, NumEigens, out TempMatrix);
                    if (Result)
                    {
                        UArray = TempMatrix;
                    }
                    Result = MtxDeleteColumns(BArray, EigensRtd, NumEigens, out TempMatrix);
                    if (Result)
                    {
                        BArray = TempMatrix;
                    }
                    Result = MtxDeleteColumns(Eigen, EigensRtd, NumEigens, out TempMatrix);
                    if (Result)
                    {
                        Eigen = TempMatrix;
                    }
                }
            }

            // On any failure all three arrays are nulled, while EigensRtd and EigenSum keep the
            // values reached so far.
            if (Result == false)
            {
                UArray = null;
                BArray = null;
                Eigen = null;
            }

            return Result;
        }
    }
}
