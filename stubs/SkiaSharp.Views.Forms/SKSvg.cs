// Stand-in for SkiaSharp.Svg's SKSvg, handing on to Svg.Skia, which parses and draws the SVG.
using System.IO;

namespace SkiaSharp.Extended.Svg
{
    public class SKSvg
    {
        readonly global::Svg.Skia.SKSvg _svg = new global::Svg.Skia.SKSvg();

        public SKPicture Picture => _svg.Picture;

        /// <summary>The drawing's bounds in SVG units.</summary>
        public SKRect ViewBox => _svg.Picture?.CullRect ?? SKRect.Empty;

        public SKPicture Load(Stream stream) => _svg.Load(stream);
    }
}
