// Stand-in for XNA 4.0 (Microsoft.Xna.Framework.dll), an engine and renderer that is not
// rebuilt: see Xna.cs. Input: Keyboard reports the keys held on the game's form (its KeyDown and
// KeyUp), Mouse the cursor in the form's client coordinates.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.Xna.Framework.Input {
    /// <summary>Key codes, the same numbers as the Windows Forms (virtual-key) codes.</summary>
    public enum Keys {
        None = 0,
        Back = 8, Tab = 9, Enter = 13, Pause = 19, CapsLock = 20, Escape = 27, Space = 32,
        PageUp = 33, PageDown = 34, End = 35, Home = 36, Left = 37, Up = 38, Right = 39, Down = 40,
        Select = 41, Print = 42, Execute = 43, PrintScreen = 44, Insert = 45, Delete = 46, Help = 47,
        D0 = 48, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        A = 65, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftWindows = 91, RightWindows = 92, Apps = 93, Sleep = 95,
        NumPad0 = 96, NumPad1, NumPad2, NumPad3, NumPad4, NumPad5, NumPad6, NumPad7, NumPad8, NumPad9,
        Multiply = 106, Add = 107, Separator = 108, Subtract = 109, Decimal = 110, Divide = 111,
        F1 = 112, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        F13, F14, F15, F16, F17, F18, F19, F20, F21, F22, F23, F24,
        NumLock = 144, Scroll = 145,
        LeftShift = 160, RightShift = 161, LeftControl = 162, RightControl = 163, LeftAlt = 164, RightAlt = 165,
        OemSemicolon = 186, OemPlus = 187, OemComma = 188, OemMinus = 189, OemPeriod = 190, OemQuestion = 191, OemTilde = 192,
        OemOpenBrackets = 219, OemPipe = 220, OemCloseBrackets = 221, OemQuotes = 222, Oem8 = 223, OemBackslash = 226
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

        /// <summary>From the game form's KeyDown/KeyUp; Shift, Control and Alt count as the left ones.</summary>
        internal static void Press(System.Windows.Forms.Keys code, bool down) {
            Keys key;
            switch (code) {
                case System.Windows.Forms.Keys.ShiftKey:
                    key = Keys.LeftShift;
                    break;
                case System.Windows.Forms.Keys.ControlKey:
                    key = Keys.LeftControl;
                    break;
                case System.Windows.Forms.Keys.Menu:
                    key = Keys.LeftAlt;
                    break;
                default:
                    key = (Keys) (int) code;
                    break;
            }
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
