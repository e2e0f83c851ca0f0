namespace com.Quabenor.Desktop.Services
{
    /// <summary>
    /// Unknown is first, so it is 0 and is the value of an uninitialised field of this type.
    /// </summary>
    public enum FirmwareVerificationResult
    {
        /// <summary>
        /// Unknown result
        /// </summary>
        Unknown,

        /// <summary>
        /// Firmware on the pen is known to be too old
        /// </summary>
        FirmwareTooOld,

        /// <summary>
        /// Firmware on the pen is known to be too new
        /// </summary>
        FirmwareTooNew,

        /// <summary>
        /// Firmware on the pen is known to be nominal
        /// </summary>
        FirmwareGood
    }
}
