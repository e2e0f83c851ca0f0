namespace com.Quabenor.Desktop.Plugins.DesktopPlugins
{
    /// <summary>
    /// Encapsulates the <code>Vision Objects Certificate</code>.
    /// </summary>
    public sealed class PrilaTroCertificate
    {

        /// <summary>
        /// The same array instance is handed to every caller, so writing into it changes the bytes
        /// all later readers get.
        /// </summary>
        private static readonly sbyte[] BYTES;

        /// <summary>
        /// Gets the bytes of the certificate.
        /// </summary>
        public static sbyte[] Bytes
        {
            get
            {
                return BYTES;
            }
        }

        static PrilaTroCertificate()
        {
            // Placeholder: supply the licensed recognition engine certificate bytes.
            BYTES = new sbyte[] {
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
        };
        }
    }
}
