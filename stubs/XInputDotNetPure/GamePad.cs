// Stand-in for XInputDotNetPure (XInput wrapper): pad states the driver sets (all Released until then) and the vibration last asked for.
namespace XInputDotNetPure
{
	public enum PlayerIndex { One, Two, Three, Four }

	public enum ButtonState { Pressed, Released }

	public struct GamePadButtons
	{
		readonly bool a, b, x, y, leftShoulder, rightShoulder;

		public GamePadButtons(bool a, bool b, bool x, bool y, bool leftShoulder, bool rightShoulder)
		{
			this.a = a; this.b = b; this.x = x; this.y = y; this.leftShoulder = leftShoulder; this.rightShoulder = rightShoulder;
		}

		public ButtonState A { get { return a ? ButtonState.Pressed : ButtonState.Released; } }
		public ButtonState B { get { return b ? ButtonState.Pressed : ButtonState.Released; } }
		public ButtonState X { get { return x ? ButtonState.Pressed : ButtonState.Released; } }
		public ButtonState Y { get { return y ? ButtonState.Pressed : ButtonState.Released; } }
		public ButtonState LeftShoulder { get { return leftShoulder ? ButtonState.Pressed : ButtonState.Released; } }
		public ButtonState RightShoulder { get { return rightShoulder ? ButtonState.Pressed : ButtonState.Released; } }
	}

	public struct GamePadState
	{
		readonly GamePadButtons buttons;

		public GamePadState(GamePadButtons buttons) { this.buttons = buttons; }

		public GamePadButtons Buttons { get { return buttons; } }
	}

	public static class GamePad
	{
		static readonly GamePadState[] s_States = new GamePadState[4];
		static readonly float[] s_Left = new float[4];
		static readonly float[] s_Right = new float[4];

		/// <summary>
		/// Returns what SetState stored; the real GetState polls the pad through XInput.
		/// </summary>
		public static GamePadState GetState(PlayerIndex playerIndex) { return s_States[(int)playerIndex]; }

		// the driver presses pad buttons here
		public static void SetState(PlayerIndex playerIndex, GamePadState state) { s_States[(int)playerIndex] = state; }

		/// <summary>
		/// Only stores the speeds for GetVibration, unlike the real call, which drives the pad's
		/// motors.
		/// </summary>
		public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
		{
			s_Left[(int)playerIndex] = leftMotor;
			s_Right[(int)playerIndex] = rightMotor;
		}

		public static void GetVibration(PlayerIndex playerIndex, out float leftMotor, out float rightMotor)
		{
			leftMotor = s_Left[(int)playerIndex];
			rightMotor = s_Right[(int)playerIndex];
		}
	}
}
