// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the device's soft keyboard panel: this
// machine has none, so it only keeps whether it is enabled.
namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel
    {
        public bool Enabled;
    }
}
