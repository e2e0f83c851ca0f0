/*
 * Exposes status-message text as static properties, each read by key through one shared resource
 * manager.
 */
namespace com.Quabenor.Desktop.Plugins.Resources.Strings
{
    /// <summary>
    /// The plugins' strings, from Strings.resx.
    /// </summary>
    internal class Strings
    {
        /// <summary>
        /// The base name must match the embedded resource's full name in this assembly, or lookups
        /// throw MissingManifestResourceException.
        /// </summary>
        private static readonly global::System.Resources.ResourceManager ResourceManager =
            new global::System.Resources.ResourceManager("com.Quabenor.Desktop.Plugins.Resources.Strings.Strings", typeof(Strings).Assembly);

        internal static string TRANSFER_NOTEBOOK_STATUSMSG_FROMPEN
        {
            // Each read uses the current UI culture and returns null when the key is absent.
            get { return ResourceManager.GetString("TRANSFER_NOTEBOOK_STATUSMSG_FROMPEN"); }
        }

        internal static string TRANSFER_NOTEBOOK_STATUSMSG_FROMFILE
        {
            get { return ResourceManager.GetString("TRANSFER_NOTEBOOK_STATUSMSG_FROMFILE"); }
        }

        internal static string TRANSFER_RECORDINGS_STATUSMSG_FROMPEN
        {
            get { return ResourceManager.GetString("TRANSFER_RECORDINGS_STATUSMSG_FROMPEN"); }
        }
    }
}
