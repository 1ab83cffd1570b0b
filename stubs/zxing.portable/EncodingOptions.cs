// Stand-in for zxing.portable (not served): the barcode format and encoding options that the
// barcode view holds.
namespace ZXing
{
    public enum BarcodeFormat
    {
        QR_CODE
    }
}

namespace ZXing.Common
{
    public class EncodingOptions
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public int Margin { get; set; }
    }
}
