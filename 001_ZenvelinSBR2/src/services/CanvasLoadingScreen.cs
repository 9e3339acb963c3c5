using TMPro;
using UnityEngine;

namespace Zenvelin.SBR2
{
	/// <summary>
	/// The loading screen over the game: shown while something runs (a purchase, loading), with a text, a
	/// smaller sub text and optionally its progress indicator.
	/// </summary>
	public class CanvasLoadingScreen : MonoBehaviour
	{
		public TextMeshProUGUI TextTf;
		public TextMeshProUGUI SubTextTf;
		public GameObject Progress;

		public void Show()
		{
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		public void SetText(string text, string subText, bool showProgress)
		{
			if (TextTf != null) TextTf.text = text;
			if (SubTextTf != null) SubTextTf.text = subText;
			if (Progress != null) Progress.SetActive(showProgress);
		}
	}
}
