/*
 * Reads the keyboard for a form and, per key, folds the last call's bit into a two-bit state, so a
 * caller keeping one int per key can tell a new press from a held key.
 */
using System.Windows.Forms;
using Microsoft.DirectX.DirectInput;

namespace CyberLibrary
{
	/// <summary>
	/// ウィンドウのキーボード入力
	/// </summary>
	public class CyberInput
	{
		// 1: 押した瞬間, 3: 押し続けている (2: 離した瞬間, 0: 押していない)
		public enum Input { Pressed = 1, Double = 3 }

		Device keyboard = new Device(SystemGuid.Keyboard);

		public CyberInput(Form form)
		{
			keyboard.SetDataFormat(DeviceDataFormat.Keyboard);
			keyboard.SetCooperativeLevel(form, CooperativeLevelFlags.NonExclusive | CooperativeLevelFlags.Background);
			keyboard.Acquire();
		}

		/// <summary>
		/// state = 今押しているか (1) + 前の呼び出しで押していたか (2)
		/// </summary>
		public void GetInputState(Key key, ref int state)
		{
			// The old bit 1 moves to bit 2: a key held over two calls gives 1 then 3, and released
			// gives 2 then 0.
			state = (keyboard.GetCurrentKeyboardState()[key] ? 1 : 0) + (state & 1) * 2;
		}
	}
}
