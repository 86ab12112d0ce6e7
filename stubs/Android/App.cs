// Stand-in for Android.App: the members the app calls, run by Device.
using System;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public class Activity : Context
    {
        public View Content { get; private set; }
        public Window Window { get; } = new Window();
        public IWindowManager WindowManager { get; } = new WindowManager();
        public string Label => GetType().GetCustomAttributes(typeof(ActivityAttribute), false).Cast<ActivityAttribute>().First().Label;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }

        internal void Launch()
        {
            OnCreate(null);
            Restart();
        }

        internal void Restart()
        {
            OnStart();
            OnResume();
            Device.ShowSurfaces(this);
        }

        /// <summary>Makes the surfaces of its TextureViews available, or destroys those that are.</summary>
        internal void SetSurfaces(bool available)
        {
            foreach (TextureView view in Device.Views(Content).OfType<TextureView>().Where(v => v.SurfaceAvailable != available).ToList())
            {
                view.SurfaceAvailable = available;
                if (available)
                    view.SurfaceTextureListener?.OnSurfaceTextureAvailable(view.SurfaceTexture, Device.ScreenWidth, Device.ScreenHeight);
                else
                    view.SurfaceTextureListener?.OnSurfaceTextureDestroyed(view.SurfaceTexture);
            }
        }

        /// <summary>
        /// This stub always returns true and applies nothing, whereas Android's window actually
        /// requests the feature.
        /// </summary>
        public bool RequestWindowFeature(WindowFeatures featureId) => true;

        public void SetContentView(View view) => Content = view;

        public void SetContentView(int layoutResId) => Content = Device.Inflate(layoutResId, this);

        public T FindViewById<T>(int id) where T : View => Content?.FindViewById(id) as T;

        public void StartActivity(Type type) => Device.StartActivity(type);

        /// <summary>
        /// Only a VIEW intent with data is handled here, and its URI is only recorded in
        /// Device.Browser. Every other intent, SEND included, throws ActivityNotFoundException,
        /// which Android does only when no installed app can handle the intent.
        /// </summary>
        public void StartActivity(Intent intent)
        {
            if (intent.Action == Intent.ActionView && intent.Data != null)
                Device.Browser.Add(intent.Data.ToString());
            else
                throw new ActivityNotFoundException($"No Activity found to handle Intent {{ act={intent.Action} typ={intent.Type} }}");
        }

        public void Finish() => Device.Finish(this);

        public void RunOnUiThread(Action action)
        {
            if (Device.OnUiThread) action();
            else Device.Post(action);
        }
    }

    public class AlertDialog
    {
        public Context Context { get; private set; }
        public string Title { get; private set; }
        public string Message { get; private set; }
        public string PositiveButton { get; private set; }
        private EventHandler<DialogClickEventArgs> positiveHandler;

        public void Dismiss() => Device.Dialogs.Remove(this);

        /// <summary>Presses the positive button: the dialog closes, then its handler runs.</summary>
        public void PressPositive()
        {
            Dismiss();
            positiveHandler?.Invoke(this, new DialogClickEventArgs());
        }

        public class Builder
        {
            private readonly AlertDialog dialog = new AlertDialog();

            public Builder(Context context)
            {
                dialog.Context = context;
            }

            public Builder SetTitle(string title)
            {
                dialog.Title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                dialog.Message = message;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.PositiveButton = text;
                dialog.positiveHandler = handler;
                return this;
            }

            public AlertDialog Show()
            {
                Device.Dialogs.Add(dialog);
                return dialog;
            }
        }
    }
}
