// Stand-in for Android.Views: views hold their state; nothing is measured, so sizes stay 0.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4
    }

    [Flags]
    public enum GravityFlags
    {
        CenterHorizontal = 1,
        Center = 17
    }

    public enum WindowFeatures
    {
        NoTitle = 1
    }

    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 128
    }

    public enum SurfaceOrientation
    {
        Rotation0 = 0,
        Rotation90 = 1,
        Rotation180 = 2,
        Rotation270 = 3
    }

    public enum TextAlignment
    {
        Center = 4
    }

    public class Window
    {
        /// <summary>
        /// Ignores its arguments here, whereas Android applies the flags to the window.
        /// </summary>
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) { }
    }

    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    internal class WindowManager : IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }

    public class Display
    {
        public SurfaceOrientation Rotation => Device.Rotation;
    }

    public class View
    {
        public View(Context context) { }

        /// <summary>
        /// A view given no id reads 0 here, whereas Android gives View.NO_ID (-1).
        /// </summary>
        public int Id { get; set; }
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public virtual bool Focusable { get; set; }
        public bool FocusableInTouchMode { get; set; }
        /// <summary>
        /// Always 0 here, whereas Android reports the size measured at layout.
        /// </summary>
        public int Width => 0;
        public int Height => 0;
        public ViewGroup Parent { get; internal set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public Color? Background { get; private set; }
        public event EventHandler Click;

        public void SetPadding(int left, int top, int right, int bottom) { }

        public void SetBackgroundColor(Color color) => Background = color;

        public virtual bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        public virtual View FindViewById(int id) => Id == id ? this : null;
    }

    public class ViewGroup : View
    {
        private readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public int ChildCount => children.Count;

        public View GetChildAt(int index) => index < children.Count ? children[index] : null;

        public void AddView(View child) => AddView(child, children.Count);

        public void AddView(View child, int index)
        {
            if (child.Parent != null)
                throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            children.Insert(index, child);
            child.Parent = this;
        }

        public void RemoveView(View view)
        {
            if (children.Remove(view))
                view.Parent = null;
        }

        public void RemoveAllViews()
        {
            foreach (View child in children)
                child.Parent = null;
            children.Clear();
        }

        public override View FindViewById(int id)
        {
            if (Id == id) return this;
            foreach (View child in children)
            {
                View found = child.FindViewById(id);
                if (found != null) return found;
            }
            return null;
        }

        public class LayoutParams
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height) { }
        }
    }

    public class TextureView : View
    {
        public TextureView(Context context) : base(context) { }

        public ISurfaceTextureListener SurfaceTextureListener { get; set; }
        /// <summary>
        /// Never null here, whereas Android returns null until the surface is available.
        /// </summary>
        public SurfaceTexture SurfaceTexture { get; } = new SurfaceTexture();
        internal bool SurfaceAvailable { get; set; }

        public interface ISurfaceTextureListener
        {
            void OnSurfaceTextureAvailable(SurfaceTexture surface, int width, int height);
            bool OnSurfaceTextureDestroyed(SurfaceTexture surface);
            void OnSurfaceTextureSizeChanged(SurfaceTexture surface, int width, int height);
            void OnSurfaceTextureUpdated(SurfaceTexture surface);
        }
    }
}
