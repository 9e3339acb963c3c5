using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Purchasing;

namespace Zenvelin.SBR2
{
	/// <summary>
	/// The game's purchases through the engine's billing store, one awaitable transaction per purchase.
	/// </summary>
	public class PurchasingForUnity
	{
		public class Transaction
		{
			public bool Succeeded;
			public bool TimedOut;
			/// <summary>Set when the store refused the purchase.</summary>
			public PurchaseFailureReason? FailureReason;
			public Product Product;
		}

		/// <summary>
		/// Buys the product with the store id; the transaction has TimedOut set when the store does not answer
		/// within timeOut seconds. Cancelling ct throws.
		/// </summary>
		public async Task<Transaction> BuyProductAsync(CancellationToken ct, string id, int timeOut)
		{
			var answer = new TaskCompletionSource<Transaction>();
			StandInStore.InitiatePurchase(id,
				product => answer.TrySetResult(new Transaction { Succeeded = true, Product = product }),
				(product, reason) => answer.TrySetResult(new Transaction { FailureReason = reason, Product = product }));

			var timer = Task.Delay(timeOut * 1000, ct);
			if (await Task.WhenAny(answer.Task, timer) == answer.Task)
				return answer.Task.Result;

			ct.ThrowIfCancellationRequested();
			return new Transaction { TimedOut = true };
		}
	}
}
