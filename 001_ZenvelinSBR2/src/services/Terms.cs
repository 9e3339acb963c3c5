/*
 * Holds the English text for each term that Localize looks up.
 */
using System.Collections.Generic;

namespace Zenvelin.Localization
{
	/// <summary>The game's texts by term; "{0}", "{1}" are filled with the arguments.</summary>
	public static class Terms
	{
		/// <summary>
		/// Localize builds font paths from this, e.g. "Fonts/English/FontTextBold".
		/// </summary>
		public const string Language = "English";

		/// <summary>
		/// A term missing here comes back as its own key. For example, "CompletedChallenges" with
		/// "3" and "10" gives "Completed 3 of 10".
		/// </summary>
		public static readonly Dictionary<string, string> English = new Dictionary<string, string>
		{
			{ "Purchasing..", "Purchasing.." },
			{ "ChallengeBalls1", "Collect all balls" },
			{ "ChallengeBalls2", "Collect all balls in {0}" },
			{ "ChallengeBalls3", "Collect all balls in {0}" },
			{ "ChallengesDetails", "Challenges" },
			{ "CompletedChallenges", "Completed {0} of {1}" },
			{ "Common", "Common" },
			{ "Rare", "Rare" },
			{ "Epic", "Epic" },
			{ "Legendary", "Legendary" },
			{ "AccountCode", "Your account code: {0}\nEnter it on another device to play with this save game." },
			{ "AccountMissing", "No account yet. Go online to create one." },
		};
	}
}
