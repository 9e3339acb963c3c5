/*
 * Fills a legal-text row: the main text always goes into TextTf, and a missing short text widens
 * it to 1100 units and clears the short label.
 */
using UnityEngine;

namespace Zenvelin.SBR2
{
	public class UiLegalTextParagraph : MonoBehaviour
	{
		public TMPro.TextMeshProUGUI TextTf;
		public TMPro.TextMeshProUGUI ShortTextTf;

		public void SetData(string text, string shortText = null)
		{
			TextTf.text = text;

			// A null shortText and an empty one are treated the same way.
			if(string.IsNullOrEmpty(shortText))
			{
				(TextTf.transform as RectTransform).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1100);
				ShortTextTf.text = "";

				// Remove the margin that was reserved for the short text element.
				var margin = TextTf.margin;
				margin.z = 0;
				TextTf.margin = margin;
			}
			else
			{
				ShortTextTf.text = shortText;
			}
		}
	}
}
