using TMPro;
using UnityEngine;
using Zenvelin.Localization;

namespace Zenvelin.SBR2
{
	/// <summary>
	/// Texts by term (Terms), with "{0}"-style arguments, and the font of the language for a text field.
	/// An unknown term gives the term itself.
	/// </summary>
	public static class Localize
	{
		public enum Font { FontText, FontTextBold }
		public enum Preset { Default }

		public static string Term(string key, params string[] args)
		{
			var text = Terms.English.TryGetValue(key, out var found) ? found : key;
			return args == null || args.Length == 0 ? text : string.Format(text, args);
		}

		public static void SetTermAndLocalizeFont(TextMeshProUGUI tf, string term, Font font, Preset preset = Preset.Default, string[] args = null)
		{
			SetTextAndLocalizeFont(tf, Term(term, args), font);
		}

		public static void SetTextAndLocalizeFont(TextMeshProUGUI tf, string text, Font font)
		{
			tf.text = text;
			tf.font = Resources.Load<TMP_FontAsset>("Fonts/" + Terms.Language + "/" + font);
		}
	}
}
