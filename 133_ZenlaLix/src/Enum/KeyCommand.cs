/*
 * Remote key commands; several aliases point at one key, for example ENTER, Enter and Return all
 * equal Click.
 */
namespace ZenlaLix.Enum
{
	public enum KeyCommand
	{
		Invalid,
		Up,
		Down,
		Left,
		Right,
		Click,
		BackPress,
		// Names the IoT apps (071, 087) use.
		F10,
		Exit,
		BACK = BackPress,
		BACKWARD = Left,
		Back = BackPress,
		DOWN = Down,
		ENTER = Click,
		Enter = Click,
		FORWARD = Right,
		LEFT = Left,
		RIGHT = Right,
		Return = Click,
		UP = Up,
		UpArrow = Up
	}
}
