using System.Windows.Forms;

namespace com.Quabenor.Common.Controls.UI {
	/// <summary>
	/// Enables Double Buffering (cached graphics)
	/// </summary>
	public class DoubleBufferedPanel : Panel {
		public DoubleBufferedPanel() : base() {
			// DoubleBuffered is protected, so a subclass is needed to switch it on.
			DoubleBuffered = true;
		}
	}
}
