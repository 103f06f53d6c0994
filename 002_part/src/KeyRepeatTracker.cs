/*
 * Turns per-frame keyboard snapshots into key events for a receiver. Each newly pressed key
 * produces one initial event. A held key produces a repeat event once it has been down 0.5 s, then
 * one every 0.05 s. Update must run once per frame. It compares the new state with the previous
 * one, which is kept in a static field and so shared by all instances.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;

internal sealed class KeyRepeatTracker {
    private static KeyboardState currentState;

    private static KeyboardState previousState;

    private List<Keys> pressedKeys;

    private List<Keys> previousKeys;

    private List<Keys> newlyPressedKeys;

    private List<Keys> releasedKeys;

    /// <summary>
    /// Each entry pairs a key with true for a repeat event or false for an initial press.
    /// </summary>
    private List<Tuple<Keys, bool>> keyEvents;

    /// <summary>
    /// Per-key hold timers. Entries stay after release and are reset on the next press.
    /// </summary>
    private Dictionary<Keys, KeyRepeatTracker.KeyRepeatState> repeatStates;

    private IKeyStateReceiver receiver;

    public KeyRepeatTracker(IKeyStateReceiver keyReceiver) {
        receiver = keyReceiver;
        pressedKeys = new List<Keys>();
        previousKeys = new List<Keys>();
        repeatStates = new Dictionary<Keys, KeyRepeatTracker.KeyRepeatState>();
        keyEvents = new List<Tuple<Keys, bool>>();
    }

    public void Update(double seconds, KeyboardState state) {
        currentState = state;
        pressedKeys.Clear();
        previousKeys.Clear();
        keyEvents.Clear();
        pressedKeys.AddRange(currentState.GetPressedKeys());
        previousKeys.AddRange(previousState.GetPressedKeys());
        newlyPressedKeys = pressedKeys.FindAll(new Predicate<Keys>(IsNewlyPressed));
        releasedKeys = previousKeys.FindAll(new Predicate<Keys>(IsReleased));
        // Repeat timing runs before new presses are registered, so a key pressed this frame starts
        // counting on the next Update. Leftover time carries over: at 60 fps, after the first
        // repeat a held key repeats about every three frames.
        foreach (Keys key in pressedKeys) {
            if (repeatStates.ContainsKey(key)) {
                repeatStates[key].Accumulated += seconds;
                if (!repeatStates[key].Repeating && repeatStates[key].Accumulated >= 0.5) {
                    repeatStates[key].Accumulated -= 0.5;
                    repeatStates[key].Repeating = true;
                    keyEvents.Add(new Tuple<Keys, bool>(key, true));
                } else if (repeatStates[key].Repeating && repeatStates[key].Accumulated >= 0.05) {
                    repeatStates[key].Accumulated -= 0.05;
                    keyEvents.Add(new Tuple<Keys, bool>(key, true));
                }
            }
        }
        // Initial-press events come after any repeat events in the list.
        foreach (Keys key in newlyPressedKeys) {
            keyEvents.Add(new Tuple<Keys, bool>(key, false));
            if (repeatStates.ContainsKey(key)) {
                repeatStates[key].Accumulated = 0d;
                repeatStates[key].Repeating = false;
            } else {
                repeatStates.Add(key, new KeyRepeatTracker.KeyRepeatState(0d, false));
            }
        }
        if (receiver != null) {
            receiver.SetKeyStates(keyEvents);
        }
        // Kept for the next call's comparison.
        previousState = currentState;
    }

    private bool IsNewlyPressed(Keys key) {
        return !previousKeys.Contains(key);
    }

    private bool IsReleased(Keys key) {
        return !pressedKeys.Contains(key);
    }

    private sealed class KeyRepeatState {
        public double Accumulated;

        public bool Repeating;

        public KeyRepeatState(double accumulated, bool repeating) {
            Accumulated = accumulated;
            Repeating = repeating;
        }
    }
}
