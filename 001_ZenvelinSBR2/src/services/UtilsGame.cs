using System.Globalization;
using UnityEngine;

namespace Zenvelin.SBR2
{
	public static class UtilsGame
	{
		/// <summary>Whole seconds as "m:ss", e.g. 75 gives "1:15".</summary>
		public static string FormatTime(float seconds)
		{
			int total = Mathf.FloorToInt(seconds);
			return (total / 60) + ":" + (total % 60).ToString("00");
		}

		/// <summary>Thousands separated ("12,345"); withSign puts "+" before positive numbers.</summary>
		public static string FormatNumber(int number, bool withSign)
		{
			return (withSign && number > 0 ? "+" : "") + number.ToString("N0", CultureInfo.InvariantCulture);
		}

		/// <summary>The label on a controller's button; the face buttons carry their letter (A, B, X, Y).</summary>
		public static string ControllerActionKeyToString(MinoLor.ControllerKeyCode key)
		{
			return key.ToString();
		}
	}
}
