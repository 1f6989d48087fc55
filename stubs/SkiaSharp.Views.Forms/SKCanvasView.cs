// Stand-in for SkiaSharp.Views.Forms: when invalidated, the view paints on a raster SKSurface of
// its own size (one pixel per unit), kept until the size changes.
using System;
using SkiaSharp;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }
        public SKImageInfo Info { get; }
    }

    public class SKCanvasView : View
    {
        SKSurface _surface;
        SKImageInfo _info;

        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        public void InvalidateSurface()
        {
            if (Width <= 0 || Height <= 0)
                return;
            var info = new SKImageInfo((int)Math.Ceiling(Width), (int)Math.Ceiling(Height));
            if (_surface == null || info.Width != _info.Width || info.Height != _info.Height)
            {
                _surface?.Dispose();
                _info = info;
                _surface = SKSurface.Create(info);
            }
            OnPaintSurface(new SKPaintSurfaceEventArgs(_surface, _info));
        }

        protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e) => PaintSurface?.Invoke(this, e);
    }
}
