// Stand-in for the device's hardware library, System.Hardware: this machine has no soft keyboard
// (SIP), so the class only keeps whether the program asked for it.
namespace System
{
    public class Hardware
    {
        public bool SIPEnabled;

        public void ShowNumericSIP() {
            SIPEnabled = true;
        }
    }
}
