/*
 * Stand-in for the FFImageLoading image renderer (FFImageLoading.Forms and FFImageLoading.Svg.Forms),
 * which is not served here: the cached images are plain Xamarin.Forms images and the converter reads
 * a source string as Xamarin.Forms does.
 */
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
    }

    public class ImageSourceConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            return new Xamarin.Forms.ImageSourceConverter().ConvertFromInvariantString(value);
        }
    }
}

namespace FFImageLoading.Svg.Forms
{
    public class SvgCachedImage : FFImageLoading.Forms.CachedImage
    {
    }
}
