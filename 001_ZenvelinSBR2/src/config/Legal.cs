using UnityEngine;

namespace Zenvelin.SBR2
{
    /// <summary>
    /// A paragraph of the legal text: title and text terms, the responsible entity and its privacy link.
    /// </summary>
    public class LegalParagraph
    {
        public string Title;
        public string Text;
        public string Entity;
        public string PrivacyUrl;
        public bool ShowLink;
        public bool ShowEnvironmentStatement;
    }

    public static class Links
    {
        public const string PRIVACY_POLICY = "https://game.example/privacy";
        public const string FE_PRIVACY_POLICY_OWNER = "Zenvelin";
        public const string FE_PRIVACY_POLICY = "https://game.example/privacy/owner";
    }

    public static class UIDefaultColors
    {
        public static readonly Color MainYellow = new Color(1f, 0.8f, 0.2f);
        public static readonly Color MainRed = new Color(0.9f, 0.25f, 0.2f);
        public static readonly Color MainBlue = new Color(0.2f, 0.45f, 0.9f);
    }
}
