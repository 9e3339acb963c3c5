/*
 * Renders one input binding as a key-cap glyph. Each SetKey overload stores the code it is given,
 * calls SetActive on every GameObject field, and leaves on only the child that matches the code,
 * filling in its label where it has one. Each GameObject field must therefore be assigned. Both
 * overloads share the same children, so the last call decides what is visible. The other
 * overload's stored code keeps its previous value.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zenvelin.SBR2
{
	public class UiKey : MonoBehaviour
	{
		/// <summary>
		/// The last code passed to SetKey(KeyCode). It is serialized so it can be set in the
		/// Inspector, and it is exposed read-only through Key.
		/// </summary>
		[SerializeField]
		protected KeyCode key;
		public KeyCode Key { get { return key; } }

		/// <summary>
		/// The last code passed to SetKey(ControllerKeyCode). SetKey(KeyCode) does not touch it.
		/// </summary>
		[SerializeField]
		protected MinoLor.ControllerKeyCode controllerKey;
		public MinoLor.ControllerKeyCode ControllerKey { get { return controllerKey; } }

		/// <summary>
		/// Keyboard arrow icons. Only SetKey(KeyCode) turns one on, and only for the arrow key it
		/// matches.
		/// </summary>
		public GameObject ArrowLeft;
		public GameObject ArrowRight;
		public GameObject ArrowUp;
		public GameObject ArrowDown;
		/// <summary>
		/// Narrow cap with a text label, used for single characters, digits, symbols, Esc and short
		/// enum names.
		/// </summary>
		public GameObject KeyText;
		public TextMeshProUGUI KeyTextTf;
		/// <summary>
		/// Wide cap for longer labels such as Ctrl, Enter, Tab, Win, the JoyN names and long enum
		/// names.
		/// </summary>
		public GameObject KeyWideText;
		public TextMeshProUGUI KeyWideTextTf;
		/// <summary>
		/// Dedicated wide icons. The Cmd icon also carries a label, which is set through
		/// KeyWideCmdTf.
		/// </summary>
		public GameObject KeyWideBackSpace;
		public GameObject KeyWideCmd;
		public TextMeshProUGUI KeyWideCmdTf;
		public GameObject KeyWideShift;
		public GameObject KeyWideSpace;
		/// <summary>
		/// Controller glyphs. Only SetKey(ControllerKeyCode) turns them on, and SetKey(KeyCode)
		/// always hides them.
		/// </summary>
		public GameObject GenericAction;
		public TextMeshProUGUI GenericActionTf;
		public GameObject GenericDPadUp;
		public GameObject GenericDPadDown;
		public GameObject GenericDPadLeft;
		public GameObject GenericDPadRight;
		public GameObject GenericStick;
		public GameObject GenericStickUp;
		public GameObject GenericStickDown;
		public GameObject GenericStickLeft;
		public GameObject GenericStickRight;
		/// <summary>
		/// The trigger glyphs also show the bumpers on the same side, told apart only by their
		/// label text.
		/// </summary>
		public GameObject GenericLeftTrigger;
		public TextMeshProUGUI GenericLeftTriggerTf;
		public GameObject GenericRightTrigger;
		public TextMeshProUGUI GenericRightTriggerTf;

		public void SetKey(KeyCode key)
		{
			this.key = key;

			// Special icons
			ArrowLeft.SetActive(key == KeyCode.LeftArrow);
			ArrowRight.SetActive(key == KeyCode.RightArrow);
			ArrowUp.SetActive(key == KeyCode.UpArrow);
			ArrowDown.SetActive(key == KeyCode.DownArrow);

			// Text
			KeyText.SetActive(false);
			KeyWideText.SetActive(false);

			// Others
			KeyWideBackSpace.SetActive(key == KeyCode.Backspace);
			KeyWideCmd.SetActive(key == KeyCode.LeftCommand || key == KeyCode.RightCommand);
			KeyWideShift.SetActive(key == KeyCode.LeftShift || key == KeyCode.RightShift);
			KeyWideSpace.SetActive(key == KeyCode.Space);


			// Hiding the controller glyphs keeps an earlier controller binding from staying on
			// screen next to the keyboard key.
			GenericAction.SetActive(false);
			GenericDPadUp.SetActive(false);
			GenericDPadDown.SetActive(false);
			GenericDPadLeft.SetActive(false);
			GenericDPadRight.SetActive(false);
			GenericStick.SetActive(false);
			GenericStickUp.SetActive(false);
			GenericStickDown.SetActive(false);
			GenericStickLeft.SetActive(false);
			GenericStickRight.SetActive(false);
			GenericLeftTrigger.SetActive(false);
			GenericRightTrigger.SetActive(false);

			switch (key)
			{
				// LCmd and RCmd
				case KeyCode.RightCommand:
				case KeyCode.LeftCommand:
					// KeyWideCmd is already active from the check above the switch, so only its
					// label is set here.
					KeyWideCmdTf.text = "Cmd";
					break;

				// LCtrl and RCtrl
				case KeyCode.RightControl:
				case KeyCode.LeftControl:
					KeyWideText.SetActive(true);
					KeyWideTextTf.text = "Ctrl";
					break;

				// LAlt and RAlt
				case KeyCode.LeftAlt:
				case KeyCode.RightAlt:
					KeyWideText.SetActive(true);
					KeyWideTextTf.text = "Alt";
					break;

				case KeyCode.Return:
					KeyWideText.SetActive(true);
					KeyWideTextTf.text = "Enter";
					break;

				// Numbers
				case KeyCode.Alpha0:
				case KeyCode.Alpha1:
				case KeyCode.Alpha2:
				case KeyCode.Alpha3:
				case KeyCode.Alpha4:
				case KeyCode.Alpha5:
				case KeyCode.Alpha6:
				case KeyCode.Alpha7:
				case KeyCode.Alpha8:
				case KeyCode.Alpha9:
					KeyText.SetActive(true);
					if(key == KeyCode.Alpha0)
						KeyTextTf.text = "0";
					if (key == KeyCode.Alpha1)
						KeyTextTf.text = "1";
					if (key == KeyCode.Alpha2)
						KeyTextTf.text = "2";
					if (key == KeyCode.Alpha3)
						KeyTextTf.text = "3";
					if (key == KeyCode.Alpha4)
						KeyTextTf.text = "4";
					if (key == KeyCode.Alpha5)
						KeyTextTf.text = "5";
					if (key == KeyCode.Alpha6)
						KeyTextTf.text = "6";
					if (key == KeyCode.Alpha7)
						KeyTextTf.text = "7";
					if (key == KeyCode.Alpha8)
						KeyTextTf.text = "8";
					if (key == KeyCode.Alpha9)
						KeyTextTf.text = "9";
					break;

				// Other special characters
				case KeyCode.Hash:
					KeyText.SetActive(true);
					KeyTextTf.text = "#";
					break;

				case KeyCode.Plus:
					KeyText.SetActive(true);
					KeyTextTf.text = "+";
					break;

				case KeyCode.Minus:
					KeyText.SetActive(true);
					KeyTextTf.text = "-";
					break;

				case KeyCode.Period:
					KeyText.SetActive(true);
					KeyTextTf.text = ".";
					break;

				case KeyCode.Comma:
					KeyText.SetActive(true);
					KeyTextTf.text = ",";
					break;

				case KeyCode.At:
					KeyText.SetActive(true);
					KeyTextTf.text = "@";
					break;

				// The short label Esc keeps this key on the narrow cap. The enum name Escape has 6
				// characters, so default would put ESCAPE on the wide cap.
				case KeyCode.Escape:
					KeyText.SetActive(true);
					KeyTextTf.text = "Esc";
					break;

				case KeyCode.Tab:
					KeyWideText.SetActive(true);
					KeyWideTextTf.text = "Tab";
					break;

				case KeyCode.LeftWindows:
					KeyWideText.SetActive(true);
					KeyWideTextTf.text = "Win";
					break;

				// Each of JoystickButton0 to JoystickButton19 is labelled JoyN on the wide cap;
				// for example, JoystickButton12 shows Joy12.
				case KeyCode.JoystickButton0:
				case KeyCode.JoystickButton1:
				case KeyCode.JoystickButton2:
				case KeyCode.JoystickButton3:
				case KeyCode.JoystickButton4:
				case KeyCode.JoystickButton5:
				case KeyCode.JoystickButton6:
				case KeyCode.JoystickButton7:
				case KeyCode.JoystickButton8:
				case KeyCode.JoystickButton9:
				case KeyCode.JoystickButton10:
				case KeyCode.JoystickButton11:
				case KeyCode.JoystickButton12:
				case KeyCode.JoystickButton13:
				case KeyCode.JoystickButton14:
				case KeyCode.JoystickButton15:
				case KeyCode.JoystickButton16:
				case KeyCode.JoystickButton17:
				case KeyCode.JoystickButton18:
				case KeyCode.JoystickButton19:
					if(key == KeyCode.JoystickButton0)
						KeyWideTextTf.text = "Joy0";
					if (key == KeyCode.JoystickButton1)
						KeyWideTextTf.text = "Joy1";
					if (key == KeyCode.JoystickButton2)
						KeyWideTextTf.text = "Joy2";
					if (key == KeyCode.JoystickButton3)
						KeyWideTextTf.text = "Joy3";
					if (key == KeyCode.JoystickButton4)
						KeyWideTextTf.text = "Joy4";
					if (key == KeyCode.JoystickButton5)
						KeyWideTextTf.text = "Joy5";
					if (key == KeyCode.JoystickButton6)
						KeyWideTextTf.text = "Joy6";
					if (key == KeyCode.JoystickButton7)
						KeyWideTextTf.text = "Joy7";
					if (key == KeyCode.JoystickButton8)
						KeyWideTextTf.text = "Joy8";
					if (key == KeyCode.JoystickButton9)
						KeyWideTextTf.text = "Joy9";
					if (key == KeyCode.JoystickButton10)
						KeyWideTextTf.text = "Joy10";
					if (key == KeyCode.JoystickButton11)
						KeyWideTextTf.text = "Joy11";
					if (key == KeyCode.JoystickButton12)
						KeyWideTextTf.text = "Joy12";
					if (key == KeyCode.JoystickButton13)
						KeyWideTextTf.text = "Joy13";
					if (key == KeyCode.JoystickButton14)
						KeyWideTextTf.text = "Joy14";
					if (key == KeyCode.JoystickButton15)
						KeyWideTextTf.text = "Joy15";
					if (key == KeyCode.JoystickButton16)
						KeyWideTextTf.text = "Joy16";
					if (key == KeyCode.JoystickButton17)
						KeyWideTextTf.text = "Joy17";
					if (key == KeyCode.JoystickButton18)
						KeyWideTextTf.text = "Joy18";
					if (key == KeyCode.JoystickButton19)
						KeyWideTextTf.text = "Joy19";
					KeyWideText.SetActive(true);
					break;

				// Already shown by their own icons (or nothing to show)
				case KeyCode.None:
				case KeyCode.Backspace:
				case KeyCode.Space:
				case KeyCode.UpArrow:
				case KeyCode.DownArrow:
				case KeyCode.RightArrow:
				case KeyCode.LeftArrow:
				case KeyCode.RightShift:
				case KeyCode.LeftShift:
					break;

				// Any other code falls back to its enum name in upper case. Names under 4
				// characters go on the narrow cap (KeyCode.F1 gives F1, KeyCode.Q gives Q), and
				// longer ones go on the wide cap (KeyCode.Delete gives DELETE).
				default:
					string keyStr = key.ToString();
					if (keyStr.Length < 4)
					{
						KeyText.SetActive(true);
						KeyTextTf.text = keyStr.ToUpper();
					}
					else
					{
						KeyWideText.SetActive(true);
						KeyWideTextTf.text = keyStr.ToUpper();
					}
					break;
			}
		}

		/// <summary>
		/// This is the controller counterpart of SetKey(KeyCode). Every glyph is hidden without
		/// condition, because no keyboard icon applies here. The switch then turns on one
		/// controller glyph.
		/// </summary>
		public void SetKey(MinoLor.ControllerKeyCode key)
		{
			controllerKey = key;

			// Special icons
			ArrowLeft.SetActive(false);
			ArrowRight.SetActive(false);
			ArrowUp.SetActive(false);
			ArrowDown.SetActive(false);

			// Text
			KeyText.SetActive(false);
			KeyWideText.SetActive(false);

			// Others
			KeyWideBackSpace.SetActive(false);
			KeyWideCmd.SetActive(false);
			KeyWideShift.SetActive(false);
			KeyWideSpace.SetActive(false);

			GenericAction.SetActive(false);
			GenericDPadUp.SetActive(false);
			GenericDPadDown.SetActive(false);
			GenericDPadLeft.SetActive(false);
			GenericDPadRight.SetActive(false);
			GenericStick.SetActive(false);
			GenericStickUp.SetActive(false);
			GenericStickDown.SetActive(false);
			GenericStickLeft.SetActive(false);
			GenericStickRight.SetActive(false);
			GenericLeftTrigger.SetActive(false);
			GenericRightTrigger.SetActive(false);

			switch (key)
			{
				case MinoLor.ControllerKeyCode.A: // also includes B, X and Y
				case MinoLor.ControllerKeyCode.B:
				case MinoLor.ControllerKeyCode.X:
				case MinoLor.ControllerKeyCode.Y:
					// The label text comes from UtilsGame.ControllerActionKeyToString for the face
					// button that was passed in.
					GenericAction.gameObject.SetActive(true);
					GenericActionTf.text = UtilsGame.ControllerActionKeyToString(key);
					break;

				case MinoLor.ControllerKeyCode.DpadLeft:
					GenericDPadLeft.SetActive(true);
					break;

				case MinoLor.ControllerKeyCode.DpadRight:
					GenericDPadRight.SetActive(true);
					break;

				case MinoLor.ControllerKeyCode.DpadUp:
					GenericDPadUp.SetActive(true);
					break;

				case MinoLor.ControllerKeyCode.DpadDown:
					GenericDPadDown.SetActive(true);
					break;

				// The left-stick and right-stick cases share the same stick glyphs. The icon
				// therefore shows the direction or the click, but not which stick it is.
				case MinoLor.ControllerKeyCode.LeftStickButton:
					GenericStick.SetActive(true);
					break;

				case MinoLor.ControllerKeyCode.LeftStickLeft:
					GenericStickLeft.SetActive(true);
					break;

				case MinoLor.ControllerKeyCode.LeftStickRight:
					GenericStickRight.SetActive(true);
					break;

				case MinoLor.ControllerKeyCode.LeftStickUp:
					GenericStickUp.SetActive(true);
					break;

				case MinoLor.ControllerKeyCode.LeftStickDown:
					GenericStickDown.SetActive(true);
					break;

				case MinoLor.ControllerKeyCode.RightStickButton:
					GenericStick.SetActive(true);
					break;

				case MinoLor.ControllerKeyCode.RightStickLeft:
					GenericStickLeft.SetActive(true);
					break;

				case MinoLor.ControllerKeyCode.RightStickRight:
					GenericStickRight.SetActive(true);
					break;

				case MinoLor.ControllerKeyCode.RightStickUp:
					GenericStickUp.SetActive(true);
					break;

				case MinoLor.ControllerKeyCode.RightStickDown:
					GenericStickDown.SetActive(true);
					break;

				// Triggers and bumpers share one glyph per side and differ only by their LT, RT,
				// LB or RB label.
				case MinoLor.ControllerKeyCode.LeftTrigger:
					GenericLeftTrigger.SetActive(true);
					GenericLeftTriggerTf.text = "LT";
					break;

				case MinoLor.ControllerKeyCode.RightTrigger:
					GenericRightTrigger.SetActive(true);
					GenericRightTriggerTf.text = "RT";
					break;

				case MinoLor.ControllerKeyCode.LeftBumper:
					GenericLeftTrigger.SetActive(true);
					GenericLeftTriggerTf.text = "LB";
					break;

				case MinoLor.ControllerKeyCode.RightBumper:
					GenericRightTrigger.SetActive(true);
					GenericRightTriggerTf.text = "RB";
					break;

				// Any other controller code shows its enum name in upper case on the GenericAction
				// badge, whatever its length.
				default:
					string keyStr = key.ToString();
					if (keyStr.Length < 4)
					{
						GenericAction.SetActive(true);
						GenericActionTf.text = keyStr.ToUpper();
					}
					else
					{
						GenericAction.SetActive(true);
						GenericActionTf.text = keyStr.ToUpper();
					}
					break;
			}
		}
	}
}
