using System.IO;
using System.Text;
using Dbasic.EnhancedControls;

namespace CString
{
    // A text file reader that the program keeps in htStreams and closes as an IStream.
    public class CStreamReader : StreamReader, IStream
    {
        public CStreamReader(string path, Encoding encoding) : base(path, encoding) {
        }
    }
}
