using System.ComponentModel;
using System.Linq;
using System.Text;

namespace Ralvatix.Tools.TypeConverters
{
    /// <summary>
    /// Code page property: offers the code pages of the encodings the platform knows.
    /// </summary>
    public class EncodingCodePageConverter : Int32Converter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(Encoding.GetEncodings().Select(e => e.CodePage).Distinct().OrderBy(c => c).ToArray());
        }
    }
}
