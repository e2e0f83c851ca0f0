namespace com.Quabenor.Desktop.Pen
{
    /// <summary>
    /// Defines possible valid states for the quabenor pen.
    /// </summary>
    public enum PenState
    {
        /// <summary>
        /// Defines an unknown state for the pen.
        /// </summary>
        Unknown,
        
        /// <summary>
        /// Defines a pen state wherein the pen is undergoing verification (i.e. checking that it is a valid pen).
        /// </summary>
        Verifying,
        
        /// <summary>
        /// Defines a pen state wherein the pen is verified as being a valid pen.
        /// </summary>
        Verified,

        /// <summary>
        /// Defines a pen state wherein the pen is undergoing it's firmware check.
        /// </summary>
        FirmwareCheck,

        /// <summary>
        /// Defines a pen state wherein the pen is initializing (accessing folders, getting info).
        /// </summary>
        Initializing,

        /// <summary>
        /// Defines a pen state wherein the application is checking for unfinished group installs
        /// </summary>
        CheckForUnfinishedGroupInstall,

        /// <summary>
        /// Defines a pen state wherein the pen is initialized, and ready to be accessed.
        /// </summary>
        Initialized,

        /// <summary>
        /// Defines a pen state wherein the pen is transferring data back to the desktop.
        /// </summary>
        TransferringFromPen,

        /// <summary>
        /// Defines a pen state wherein a complete batch of data has been successfully transferred
        /// from the pen to the desktop.
        /// </summary>
        TransferFromPenCompleted,

        /// <summary>
        /// Defines a pen state where-in the desktop is transferring data to the pen.
        /// </summary>
        TransferringToPen,

        /// <summary>
        /// Defines a pen state wherein a complete batch of data has been successfully transferred
        /// from the desktop to the pen.
        /// </summary>
        TransferringToPenCompleted,
        
        /// <summary>
        /// Defines a pen state wherein a batch of pen data transfers have been completed.
        /// </summary>
        TransferComplete,

        /// <summary>
        /// Defines the pen state wherein the pen is checking the desktop for available installs.
        /// </summary>
        CheckForAvailablePenInstalls,

        /// <summary>
        /// Defines a pen state wherein the pen is idle.
        /// </summary>
        Idle,

        /// <summary>
        /// Defines a pen state wherein the pen is being removed.
        /// </summary>
        Removing,

        /// <summary>
        /// Defines a pen state wherein the pen is being ignored.
        /// </summary>
        Ignoring,

        /// <summary>
        /// Defines a pen state where penlets are being transferred
        /// </summary>
        TransferPenlets,

        /// <summary>
        /// Defines a pen state where penlet transfer is complete
        /// </summary>
        TransferPenletsCompleted,

        /// <summary>
        /// Defines a pen state wherein the pen failed a check (e.g. its firmware) and is left alone.
        /// </summary>
        Error,
    }
}
