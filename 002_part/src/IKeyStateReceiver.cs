/*
 * Receives XNA keys, each paired with a boolean state, as one list.
 */
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;

internal interface IKeyStateReceiver {
	void SetKeyStates(List<Tuple<Keys, bool>> keyStates);
}
