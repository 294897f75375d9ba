using System;
using System.Linq;

namespace BasicMathOperations
{
    /// <summary>
    /// This class provides methods to convert entire data arrays from one data format
    /// to another. The conversion formula are the same as in the ValueConversions class
    /// but all the data is accessed from inside an array and instead of returning a value,
    /// the new value is stored back into the data array in place.
    /// </summary>
    public class ArrayConversions
    {
        /// <summary>
        /// This method converts an array of data containing absorbance data to an
        /// array containing the equivalent transmittance data.
        /// </summary>
        /// <param name="DataArray">The data array that must contain the converted data.</param>
        /// <returns>A boolean indicating success or failure.</returns>
        public static bool FromAbsorbanceToTransmittance(double[] DataArray)
        {
            // The returned boolean
            bool Success = true;

            // A loop index variable
            int Index = 0;

            // Check arguments
            if (DataArray == null)
            {
                // A null array is reported through the false result instead of an exception, and
                // nothing is touched.
                return false;
            }

            // Get the length of the array
            int xArrayLength = DataArray.GetLength(0);

            // Now convert
            for (Index = 0; Index < xArrayLength; Index++)
            {
                // Each element is overwritten in place with its converted value, so the absorbance
                // data is gone afterwards. A caller that still needs it must copy the array first,
                // and a second call would convert the already converted values.
                DataArray[Index] = ValueConversions.FromAbsorbanceToTransmittance(
                    DataArray[Index]);
            }
            // Success is never changed after its initialization, so every non-null array gives
            // true, including an empty one, where the loop body never runs.
            return Success;
        }

        /// <summary>
        /// This method converts an array of data containing transmittance data to an
        /// array containing the equivalent absorbance data.
        /// </summary>
        /// <param name="DataArray">The data array that must contain the converted data.</param>
        /// <returns>A boolean indicating success or failure.</returns>
        public static bool FromTransmittanceToAbsorbance(double[] DataArray)
        {
            // The returned boolean
            bool Success = true;

            // A loop index variable
            int Index = 0;

            // Check arguments
            if (DataArray == null)
            {
                return false;
            }

            // Get the length of the array
            int xArrayLength = DataArray.GetLength(0);

            // Now convert
            for (Index = 0; Index < xArrayLength; Index++)
            {
                // The transmittance values are replaced in place, so the input data is no longer
                // available after this loop.
                DataArray[Index] = ValueConversions.FromTransmittanceToAbsorbance(
                    DataArray[Index]);
            }
            return Success;
        }

        /// <summary>
        /// This method converts an array of data containing PAS data to an
        /// array containing the equivalent transmittance data.
        /// </summary>
        /// <param name="DataArray">The data array that must contain the converted data.</param>
        /// <returns>A boolean indicating success or failure.</returns>
        /// <remarks>
        /// This formula is not known currently, therefore the data is left unchanged
        /// and success is returned. The function is included here for completeness.
        /// </remarks>
        public static bool FromPASToTransmittance(double[] DataArray)
        {
            // Returns true even for a null array, unlike the converting methods, and leaves any
            // contents exactly as passed in.
            return true;
        }

        /// <summary>
        /// This method converts an array of data containing transmittance data to an
        /// array containing the equivalent PAS data.
        /// </summary>
        /// <param name="DataArray">The data array that must contain the converted data.</param>
        /// <returns>A boolean indicating success or failure.</returns>
        /// <remarks>
        /// This formula is not known currently, therefore the data is left unchanged
        /// and success is returned. The function is included here for completeness.
        /// </remarks>
        public static bool FromTransmittanceToPAS(double[] DataArray)
        {
            // Returns true even for a null array, unlike the converting methods, and leaves any
            // contents exactly as passed in.
            return true;
        }

        /// <summary>
        /// This method converts an array of data containing KM data to an
        /// array containing the equivalent transmittance data.
        /// </summary>
        /// <param name="DataArray">The data array that must contain the converted data.</param>
        /// <returns>A boolean indicating success or failure.</returns>
        public static bool FromKubelkaMunkToTransmittance(double[] DataArray)
        {
            // The returned boolean
            bool Success = true;

            // A loop index variable
            int Index = 0;

            // Check arguments
            if (DataArray == null)
            {
                return false;
            }

            // Get the length of the array
            int xArrayLength = DataArray.GetLength(0);

            // Now convert
            for (Index = 0; Index < xArrayLength; Index++)
            {
                // The Kubelka-Munk values are replaced in place, so the input data is no longer
                // available after this loop.
                DataArray[Index] = ValueConversions.FromKubelkaMunkToTransmittance(
                    DataArray[Index]);
            }
            return Success;
        }

        /// <summary>
        /// This method converts an array of data containing transmittance to an
        /// array containing the equivalent KM data.
        /// </summary>
        /// <param name="DataArray">The data array that must contain the converted data.</param>
        /// <returns>A boolean indicating success or failure.</returns>
        public static bool FromTransmittanceToKubelkaMunk(double[] DataArray)
        {
            // The returned boolean
            bool Success = true;

            // A loop index variable
            int Index = 0;

            // Check arguments
            if (DataArray == null)
            {
                return false;
            }

            // Get the length of the array
            int xArrayLength = DataArray.GetLength(0);

            // Now convert
            for (Index = 0; Index < xArrayLength; Index++)
            {
                // The transmittance values are replaced in place, so the input data is no longer
                // available after this loop.
                DataArray[Index] = ValueConversions.FromTransmittanceToKubelkaMunk(
                    DataArray[Index]);
            }
            // Only a null array yields false. An empty array yields true with nothing changed.
            return Success;
        }
    }
}
