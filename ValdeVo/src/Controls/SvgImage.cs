/*
 * Draws an SVG embedded as a resource onto a SkiaSharp canvas view, scaled to fit and centred. A
 * change to Source, the binding context or the size only invalidates the surface. The drawing
 * itself happens in OnPaintSurface, which loads the resource by name, works out the scale from the
 * SVG's view box and draws its picture. Any exception while drawing is caught and written to the
 * console, so a bad source leaves a blank control rather than a crash.
 */
using System;
using System.IO;
using System.Reflection;
using SkiaSharp;
using SkiaSharp.Extended.Svg;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace ValdeVo.Controls
{
    public class SvgImage : SKCanvasView
    {
        /// <summary>
        /// A change to Source only invalidates the surface; the new file is loaded on the next
        /// paint.
        /// </summary>
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(string), typeof(SvgImage), null,
                                      propertyChanged: OnPropertyChanged);

        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        /// <summary>
        /// Its first dot-separated part names the assembly to load, and the whole value is the
        /// prefix of the resource name.
        /// </summary>
        public String AssemblyName { get; set; }
        = "ValdeVo.Resources";

        /// <summary>
        /// Static because BindableProperty callbacks are static; the cast finds the control
        /// instance to redraw.
        /// </summary>
        private static void OnPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as SKCanvasView)?.InvalidateSurface();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            InvalidateSurface();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            InvalidateSurface();
        }

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            base.OnPaintSurface(e);
            try
            {
                var canvas = e.Surface.Canvas;
                // Cleared before the early return, so an empty Source or AssemblyName leaves a
                // blank control.
                canvas.Clear();

                if (string.IsNullOrEmpty(Source) || String.IsNullOrEmpty(AssemblyName)) return;

                // Loads by the part before the first dot, so "ValdeVo.Resources" loads assembly
                // "ValdeVo".
                var assembly = Assembly.Load(AssemblyName.Split('.')[0]);
                // Resource name is AssemblyName + "." + Source, e.g. "ValdeVo.Resources" and
                // "logo.svg" give "ValdeVo.Resources.logo.svg" from assembly "ValdeVo".
                using (Stream stream = assembly.GetManifestResourceStream(AssemblyName + "." + Source))
                {
                    var vector = new SKSvg();
                    vector.Load(stream);

                    var info = e.Info;
                    // The three transforms run from last to first on the picture: move the view
                    // box centre to the origin, scale it, then move the origin to the centre of
                    // the canvas.
                    canvas.Translate(info.Width / 2f, info.Height / 2f);

                    var controlRect = vector.ViewBox;

                    // Dividing by the float view box size gives float ratios even though the pixel
                    // sizes are integers.
                    var xRatio = info.Width / controlRect.Width;
                    var yRatio = info.Height / controlRect.Height;

                    // Taking the smaller ratio keeps the aspect ratio and fits the whole image.
                    // Example: a 200 by 100 canvas and a 50 by 50 view box give ratios 4 and 2, so
                    // the image is drawn 100 by 100 in the middle.
                    var ratio = Math.Min(xRatio, yRatio);

                    canvas.Scale(ratio);
                    canvas.Translate(-controlRect.MidX, -controlRect.MidY);

                    canvas.DrawPicture(vector.Picture);
                }

            }
            catch (Exception ex)
            {
                // A missing resource, an SVG that fails to load or any drawing error ends up here,
                // after the canvas was cleared.
                Console.WriteLine("OnPaintSurface Exception: " + ex);
            }
        }
    }
}
