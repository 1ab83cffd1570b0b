using System.Text.Json.Serialization;

namespace Brilenix.Core
{
    /// <summary>
    /// A currency the wallet holds, as its wallet file describes it.
    /// </summary>
    public class CurrencyConfig
    {
        [JsonPropertyName("code")]
        public string Name { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// The block explorer's address that an operation id is appended to.
        /// </summary>
        public string Explorer { get; set; }
        public bool IsTezosToken { get; set; }
        public bool IsCollectible { get; set; }
        public bool IsBitcoinBased { get; set; }
        public string Preview { get; set; }

        public override string ToString() => Description;
    }
}
