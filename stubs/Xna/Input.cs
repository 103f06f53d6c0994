// Stand-in for XNA 4.0 (Microsoft.Xna.Framework.dll), an engine and renderer that is not
// rebuilt: see Xna.cs. Input: Keyboard reports the keys held on the game's form (its KeyDown and
// KeyUp), Mouse the cursor in the form's client coordinates.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.Xna.Framework.Input {
    /// <summary>Key codes, the same numbers as the Windows Forms (virtual-key) codes; the programs name none.</summary>
    public enum Keys {
    }

    /// <summary>A snapshot of the held keys; the default one holds none.</summary>
    public struct KeyboardState {
        private readonly Keys[] pressed;

        internal KeyboardState(Keys[] keys) {
            pressed = keys;
        }

        public Keys[] GetPressedKeys() {
            return pressed != null ? (Keys[]) pressed.Clone() : new Keys[0];
        }
    }

    public static class Keyboard {
        private static readonly List<Keys> Held = new List<Keys>();

        public static KeyboardState GetState() {
            lock (Held) {
                return new KeyboardState(Held.ToArray());
            }
        }

        /// <summary>From the game form's KeyDown/KeyUp.</summary>
        internal static void Press(System.Windows.Forms.Keys code, bool down) {
            Keys key = (Keys) (int) code;
            lock (Held) {
                Held.Remove(key);
                if (down) {
                    Held.Add(key);
                }
            }
        }

        /// <summary>The form lost focus: no key counts as held.</summary>
        internal static void ReleaseAll() {
            lock (Held) {
                Held.Clear();
            }
        }
    }

    public struct MouseState {
        private readonly int x;
        private readonly int y;

        internal MouseState(int x, int y) {
            this.x = x;
            this.y = y;
        }

        public int X {
            get { return x; }
        }

        public int Y {
            get { return y; }
        }
    }

    public static class Mouse {
        /// <summary>The cursor relative to the game window's client area.</summary>
        public static MouseState GetState() {
            Game game = Game.Current;
            if (game == null || game.Form.IsDisposed) {
                return new MouseState();
            }
            System.Drawing.Point point = game.Form.PointToClient(Control.MousePosition);
            return new MouseState(point.X, point.Y);
        }
    }
}
