using System;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.DirectX;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cyber.Tests
{
	// One of the ten programs, as its Main joins it: the form, its Initialize, then Run once a frame.
	class Program : IDisposable
	{
		const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		public readonly Form form;

		public Program(string number)
		{
			// The programs load their media relative to where they run, as beside their exe.
			Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
			form = (Form)Activator.CreateInstance(Assembly.Load(number + "_Cyber").GetType("Cyber.Cyber"));
			Assert.True((bool)Call("Initialize"));
		}

		public object Call(string method, params object[] args)
		{
			return form.GetType().GetMethod(method, All).Invoke(form, args);
		}

		public void Set(string field, object value)
		{
			form.GetType().GetField(field, All).SetValue(form, value);
		}

		public void Run(int frames = 1)
		{
			for (int i = 0; i < frames; i++) Call("Run");
		}

		public void Key(Keys key, bool down)
		{
			Call(down ? "OnKeyDown" : "OnKeyUp", new KeyEventArgs(key));
		}

		public void Mouse(bool down, int x, int y)
		{
			Call(down ? "OnMouseDown" : "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
		}

		// A field of the form, or of what a field holds: "character.transform".
		public object this[string path]
		{
			get
			{
				object value = form;
				foreach (string field in path.Split('.'))
					value = value.GetType().GetField(field, All).GetValue(value);
				return value;
			}
		}

		public Microsoft.DirectX.Direct3D.Device Device
		{
			get { return (Microsoft.DirectX.Direct3D.Device)this["cyber3D.device"]; }
		}

		// Where a matrix puts a point.
		public static Vector3 At(Matrix m, float x, float y, float z)
		{
			return Vector3.TransformCoordinate(new Vector3(x, y, z), m);
		}

		public void Dispose()
		{
			form.Dispose();
		}
	}
}
