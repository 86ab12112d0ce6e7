// Stand-in for Android.Hardware: the device's cameras as the host sets them (Device.Cameras).
// A frame is a blank placeholder JPEG.
using System.Drawing.Imaging;
using System.IO;
using Android.Graphics;

namespace Android.Hardware
{
    public enum CameraFacing
    {
        Back = 0,
        Front = 1
    }

    public class Camera
    {
        private int id;
        private bool released;

        public bool Previewing { get; private set; }

        public static int NumberOfCameras => Device.Cameras.Count;

        public static void GetCameraInfo(int cameraId, CameraInfo cameraInfo) => cameraInfo.Facing = Device.Cameras[cameraId];

        public static Camera Open(int cameraId)
        {
            // An open camera can't be opened again until it is released.
            if (cameraId >= Device.Cameras.Count || !Device.OpenCameras.Add(cameraId))
                throw new Java.Lang.RuntimeException("Fail to connect to camera service");
            return new Camera { id = cameraId };
        }

        private void CheckNotReleased()
        {
            if (released)
                throw new Java.Lang.RuntimeException("Camera is being used after Camera.release() was called");
        }

        /// <summary>
        /// The degrees argument is ignored, so the preview orientation is never changed.
        /// </summary>
        public void SetDisplayOrientation(int degrees) => CheckNotReleased();

        public void SetPreviewTexture(SurfaceTexture surfaceTexture)
        {
            CheckNotReleased();
            surfaceTexture.Camera = this;
        }

        public void StartPreview()
        {
            CheckNotReleased();
            Previewing = true;
        }

        public void StopPreview()
        {
            CheckNotReleased();
            Previewing = false;
        }

        public void Release()
        {
            if (!released)
                Device.OpenCameras.Remove(id);
            released = true;
            Previewing = false;
        }

        /// <summary>Stops the preview and hands a JPEG frame to the callback on the UI thread.</summary>
        public void TakePicture(IShutterCallback shutter, IPictureCallback raw, IPictureCallback jpeg)
        {
            CheckNotReleased();
            if (!Previewing || Device.CameraFails)
                throw new Java.Lang.RuntimeException("takePicture failed");
            Previewing = false;
            byte[] frame;
            using (var image = new System.Drawing.Bitmap(640, 480))
            using (var stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Jpeg);
                frame = stream.ToArray();
            }
            // The shutter and raw callbacks are never called, unlike on Android. The frame is a
            // blank 640x480 image whichever camera is used.
            Device.Post(() => jpeg.OnPictureTaken(frame, this));
        }

        public class CameraInfo
        {
            public CameraFacing Facing { get; set; }
        }

        public interface IPictureCallback
        {
            void OnPictureTaken(byte[] data, Camera camera);
        }

        public interface IShutterCallback
        {
            void OnShutter();
        }
    }
}
