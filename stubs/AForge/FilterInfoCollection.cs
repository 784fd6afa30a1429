// Stand-in for AForge.Video.DirectShow (the real library is Windows DirectShow and not served here).
// It counts the stand-in camera (stubs/camera): one device when the picture file named by the
// environment setting CAMERA_PICTURE exists, else none.
using System;
using System.IO;

namespace AForge.Video.DirectShow
{
    public static class FilterCategory
    {
        /// <summary>CLSID_VideoInputDeviceCategory</summary>
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11d0-BD3B-00A0C911CE86");
    }

    public class FilterInfoCollection
    {
        private readonly int count;

        public FilterInfoCollection(Guid category)
        {
            string picture = Environment.GetEnvironmentVariable("CAMERA_PICTURE");
            count = category == FilterCategory.VideoInputDevice && !string.IsNullOrEmpty(picture) && File.Exists(picture) ? 1 : 0;
        }

        public int Count
        {
            get { return count; }
        }
    }
}
