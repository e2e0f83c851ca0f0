/*
 * Copies the details of a penlet reported by the GARTATRO pen SDK interop into a desktop-side
 * object. Values are set once in the constructor, and the internal setters mean only this assembly
 * can change them afterwards.
 */
using GARTATRO.PenCommSdk.Interop;
using System.IO;

namespace com.Quabenor.Desktop.Pen
{
    public class PenletData
    {
        public string Name { get; internal set; }
        public string UniqueName { get; internal set; }
        public string FileName { get; internal set; }
        public string Version { get; internal set; }
        public ulong SizeInBytes { get; internal set; }
        public string GroupName { get; internal set; }
        public string GroupVersion { get; internal set; }
        public string CategoryName { get; internal set; }
        public bool Locked { get; internal set; }
        public bool Private { get; internal set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PenletData"/> class.
        /// </summary>
        /// <param name="penletInfo">The penlet information.</param>
        public PenletData(PenletItem penletInfo)
        {
            this.Name = penletInfo.PenletName;
            // The unique name comes from the penlet's class name, not its display name.
            this.UniqueName = penletInfo.ClassName;
            // Only the file name is kept and the directory is dropped, so "dir/app.jar" becomes
            // "app.jar".
            this.FileName = Path.GetFileName(penletInfo.FullPath);
            this.Version = penletInfo.Version;
            this.SizeInBytes = penletInfo.Size;
            this.GroupName = penletInfo.GroupName;
            this.GroupVersion = penletInfo.GroupVersion;
            this.CategoryName = penletInfo.CategoryName;
            // The interop flags are numbers, and any nonzero value counts as true, so 2 gives
            // true.
            this.Locked = penletInfo.Locked != 0;
            this.Private = penletInfo.Private != 0;
        }
    }
}
