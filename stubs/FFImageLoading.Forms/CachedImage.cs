// Stand-in for Xamarin.FFImageLoading.Forms: an image view holding its transformations.
using System.Collections.Generic;
using Xamarin.Forms;

namespace FFImageLoading.Work
{
    public interface ITransformation
    {
    }
}

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public List<Work.ITransformation> Transformations { get; set; } = new List<Work.ITransformation>();
    }
}
