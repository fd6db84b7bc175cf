// Managed DirectX の代役 (stand-in) for DirectInput: a keyboard whose keys follow KeyDown and KeyUp of
// the window given to SetCooperativeLevel.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.DirectX.DirectInput
{
	public enum Key
	{
		Return = Keys.Return, Space = Keys.Space,
		LeftArrow = Keys.Left, UpArrow = Keys.Up, RightArrow = Keys.Right, DownArrow = Keys.Down
	}

	[Flags] public enum CooperativeLevelFlags { NonExclusive = 1, Background = 2 }
	public enum DeviceDataFormat { Keyboard }

	public static class SystemGuid
	{
		// The stand-in's one device.
		public static readonly Guid Keyboard = Guid.NewGuid();
	}

	public class KeyboardState
	{
		readonly HashSet<Keys> down;

		internal KeyboardState(HashSet<Keys> down)
		{
			this.down = down;
		}

		public bool this[Key key] { get { return down.Contains((Keys)key); } }
	}

	public class Device
	{
		readonly HashSet<Keys> down = new HashSet<Keys>();

		public Device(Guid deviceGuid) { }
		public void SetDataFormat(DeviceDataFormat format) { }
		public void Acquire() { }

		/// <summary>
		/// Background is ignored: keys change only through this window's events, whereas
		/// DirectInput also reads them while another window has focus.
		/// </summary>
		public void SetCooperativeLevel(Control control, CooperativeLevelFlags flags)
		{
			control.KeyDown += delegate(object sender, KeyEventArgs e) { down.Add(e.KeyCode); };
			control.KeyUp += delegate(object sender, KeyEventArgs e) { down.Remove(e.KeyCode); };
		}

		public KeyboardState GetCurrentKeyboardState()
		{
			return new KeyboardState(new HashSet<Keys>(down));
		}
	}
}
