// Stand-in for the NuGet package Xam.Plugin.Media (camera and photo gallery), with the members 001 and 003 call.
// The device's gallery is what the host or a test sets in CrossMedia.PhotoPath: with no photo set (the default)
// the device has no camera and picking a photo gives null; with a path set, PickPhotoAsync gives that file.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new Media();

        /// <summary>Path of the photo the device's camera/gallery hands out; null (the default): none.</summary>
        public static string PhotoPath { get; set; }

        class Media : IMedia
        {
            public bool IsCameraAvailable => PhotoPath != null;
            public bool IsTakePhotoSupported => PhotoPath != null;

            public Task<bool> Initialize()
            {
                return Task.FromResult(true);
            }

            public Task<MediaFile> PickPhotoAsync()
            {
                var path = PhotoPath;
                return Task.FromResult(path == null ? null : new MediaFile(path));
            }
        }
    }
}

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        bool IsCameraAvailable { get; }
        bool IsTakePhotoSupported { get; }
        Task<bool> Initialize();
        Task<MediaFile> PickPhotoAsync();
    }

    public class MediaFile : IDisposable
    {
        bool isDisposed;

        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream()
        {
            if (isDisposed)
                throw new ObjectDisposedException(null);
            return File.OpenRead(Path);
        }

        public void Dispose()
        {
            isDisposed = true;
        }
    }
}
