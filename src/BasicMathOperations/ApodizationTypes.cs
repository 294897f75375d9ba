namespace BasicMathOperations
{
    /// <summary>
    /// Choices for Apodization specify which function is used to multiplied by the interferogram before the
    /// Fourier Transformation is done. [dtnuv1]
    /// </summary>
    public enum ApodizationTypes
    {
        HappGenzel = 0,
        Triangular,
        Boxcar,
        Norton_Beer_Weak,
        Norton_Beer_Medium,
        Norton_Beer_Strong,
        Cosine,
        Blackman_Harris,
        /// <summary>
        /// Equals the count of the functions above (8) because they are numbered from zero; keep it
        /// after the last real type.
        /// </summary>
        NumberApodizationTypes,
        Invalid
    } /**********/
}
