// Stand-in for XNA 4.0 (Microsoft.Xna.Framework.dll). XNA is an engine and renderer and is not
// rebuilt here: this plain stand-in holds only the types and members that v3Config (001_part) and
// v3Simulator (002_part) call, so that the programs run and what they draw can be seen.
// - Game owns a real Windows Forms Form (Window.Handle is its handle); Run() drives Update/Draw
//   from a Windows Forms timer until the form closes.
// - GraphicsDevice, SpriteBatch, Texture2D and SpriteFont paint with System.Drawing into a
//   back-buffer Bitmap that the form shows (Graphics.cs).
// - ContentManager makes placeholders for the missing content: fonts from installed fonts chosen
//   by asset name, silent sounds (Content.cs, Audio.cs).
// - Keyboard and Mouse read the game's form (Input.cs).
using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework {
    public class Game : IDisposable {
        /// <summary>The game whose form Keyboard and Mouse read: the last one made.</summary>
        internal static Game Current;

        private readonly GameForm form;
        private readonly GameWindow window;
        private readonly GameServiceContainer services = new GameServiceContainer();
        internal GraphicsDeviceManager graphicsManager;
        private GraphicsDevice graphicsDevice;

        public Game() {
            form = new GameForm(this);
            Assembly entry = Assembly.GetEntryAssembly();
            form.Text = entry != null ? entry.GetName().Name : GetType().Name;
            form.ClientSize = new Size(GraphicsDeviceManager.DefaultBackBufferWidth, GraphicsDeviceManager.DefaultBackBufferHeight);
            form.StartPosition = FormStartPosition.CenterScreen;
            window = new GameWindow(form.Handle);
            Content = new ContentManager(services);
            Current = this;
        }

        public ContentManager Content { get; set; }

        public GameServiceContainer Services {
            get { return services; }
        }

        public GameWindow Window {
            get { return window; }
        }

        public GraphicsDevice GraphicsDevice {
            get { return graphicsDevice; }
        }

        /// <summary>Kept only; the cursor always shows.</summary>
        public bool IsMouseVisible { get; set; }

        internal Form Form {
            get { return form; }
        }

        /// <summary>
        /// Makes the device, calls Initialize (whose base calls LoadContent), then Update and Draw
        /// from a timer until the form closes, then UnloadContent. An exception thrown by Update
        /// or Draw is handed to Application.OnThreadException, as Windows Forms does for any event's,
        /// so the program's Application.ThreadException choice handles it.
        /// </summary>
        public void Run() {
            if (graphicsDevice == null) {
                int width = graphicsManager != null ? graphicsManager.PreferredBackBufferWidth : GraphicsDeviceManager.DefaultBackBufferWidth;
                int height = graphicsManager != null ? graphicsManager.PreferredBackBufferHeight : GraphicsDeviceManager.DefaultBackBufferHeight;
                graphicsDevice = new GraphicsDevice(width, height);
                form.ClientSize = new Size(width, height);
            }
            Initialize();
            bool inTick = false;
            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan last = TimeSpan.Zero;
            Timer timer = new Timer();
            timer.Interval = 16;
            timer.Tick += delegate {
                // A dialog shown from Update or Draw runs the message loop again: no frame inside a frame.
                if (inTick || form.IsDisposed) {
                    return;
                }
                inTick = true;
                try {
                    TimeSpan now = clock.Elapsed;
                    GameTime time = new GameTime(now - last);
                    last = now;
                    Update(time);
                    if (!form.IsDisposed && form.Visible) {
                        Draw(time);
                        form.Refresh();
                    }
                } catch (Exception exception) {
                    // Mono lets an exception in a timer's Tick leave Application.Run; Windows Forms hands it on here.
                    Application.OnThreadException(exception);
                } finally {
                    inTick = false;
                }
            };
            timer.Start();
            try {
                Application.Run(form);
            } finally {
                timer.Stop();
                timer.Dispose();
            }
            UnloadContent();
        }

        protected virtual void Initialize() {
            LoadContent();
        }

        protected virtual void LoadContent() {
        }

        protected virtual void UnloadContent() {
        }

        protected virtual void Update(GameTime gameTime) {
        }

        protected virtual void Draw(GameTime gameTime) {
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                if (!form.IsDisposed) {
                    form.Dispose();
                }
                if (graphicsDevice != null) {
                    graphicsDevice.Dispose();
                }
                if (Current == this) {
                    Current = null;
                }
            }
        }

        /// <summary>Sizes the back buffer and the window's client area (GraphicsDeviceManager.ApplyChanges).</summary>
        internal void ApplyBackBufferSize(int width, int height) {
            if (graphicsDevice != null) {
                graphicsDevice.ResizeBackBuffer(width, height);
            }
            if (!form.IsDisposed) {
                form.ClientSize = new Size(width, height);
            }
        }

        /// <summary>The game's window: shows the back buffer and tracks held keys for Keyboard.</summary>
        private sealed class GameForm : Form {
            private readonly Game game;

            public GameForm(Game owner) {
                game = owner;
                FormBorderStyle = FormBorderStyle.FixedSingle;
                MaximizeBox = false;
                BackColor = System.Drawing.Color.Black;
                SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.Opaque, true);
            }

            protected override void OnPaint(PaintEventArgs e) {
                GraphicsDevice device = game.graphicsDevice;
                if (device == null) {
                    e.Graphics.Clear(BackColor);
                    return;
                }
                device.Present(e.Graphics, ClientSize);
            }

            protected override bool IsInputKey(System.Windows.Forms.Keys keyData) {
                return true;
            }

            protected override void OnKeyDown(KeyEventArgs e) {
                Input.Keyboard.Press(e.KeyCode, true);
                base.OnKeyDown(e);
            }

            protected override void OnKeyUp(KeyEventArgs e) {
                Input.Keyboard.Press(e.KeyCode, false);
                base.OnKeyUp(e);
            }

            protected override void OnDeactivate(EventArgs e) {
                Input.Keyboard.ReleaseAll();
                base.OnDeactivate(e);
            }
        }
    }

    public class GameWindow {
        private readonly IntPtr handle;

        internal GameWindow(IntPtr handle) {
            this.handle = handle;
        }

        public IntPtr Handle {
            get { return handle; }
        }
    }

    public class GameTime {
        private readonly TimeSpan elapsed;

        internal GameTime(TimeSpan elapsedGameTime) {
            elapsed = elapsedGameTime;
        }

        /// <summary>Real time since the previous Update.</summary>
        public TimeSpan ElapsedGameTime {
            get { return elapsed; }
        }
    }

    /// <summary>No service is registered: the stand-in's content managers need none.</summary>
    public class GameServiceContainer : IServiceProvider {
        public object GetService(Type serviceType) {
            return null;
        }
    }

    public class GraphicsDeviceManager {
        internal const int DefaultBackBufferWidth = 800;
        internal const int DefaultBackBufferHeight = 480;

        private readonly Game game;

        public GraphicsDeviceManager(Game game) {
            this.game = game;
            game.graphicsManager = this;
            PreferredBackBufferWidth = DefaultBackBufferWidth;
            PreferredBackBufferHeight = DefaultBackBufferHeight;
        }

        public int PreferredBackBufferWidth { get; set; }

        public int PreferredBackBufferHeight { get; set; }

        /// <summary>Kept only: frames come from a timer.</summary>
        public bool SynchronizeWithVerticalRetrace { get; set; }

        public void ApplyChanges() {
            game.ApplyBackBufferSize(PreferredBackBufferWidth, PreferredBackBufferHeight);
        }
    }
}
