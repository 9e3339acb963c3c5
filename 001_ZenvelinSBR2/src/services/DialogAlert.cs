using System.Threading;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;

namespace Zenvelin.SBR2
{
	/// <summary>
	/// A message dialog in the scene (object "DialogAlert", the message in its text field); Spawn's task
	/// ends when the player closes it, or when ct is cancelled, which closes it too.
	/// </summary>
	public class DialogAlert : MonoBehaviour
	{
		protected TaskCompletionSource<bool> closed = new TaskCompletionSource<bool>();

		public TextMeshProUGUI MessageTf { get; protected set; }
		public string Message => MessageTf.text;

		public static Task Spawn(CancellationToken ct, string message)
		{
			var dialog = new GameObject("DialogAlert").AddComponent<DialogAlert>();
			dialog.MessageTf = dialog.gameObject.AddComponent<TextMeshProUGUI>();
			dialog.MessageTf.text = message;
			ct.Register(dialog.Close, useSynchronizationContext: true);
			return dialog.closed.Task;
		}

		/// <summary>The dialog's OK button.</summary>
		public void Close()
		{
			if (closed.TrySetResult(true))
				Destroy(gameObject);
		}
	}
}
