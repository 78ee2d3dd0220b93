namespace AudienceNetwork
{
    /// <summary>
    /// Class containing reward data.
    /// </summary>
    public sealed class RewardData
    {
        /// <summary>
        /// Gets and sets this reward's UserId.
        /// </summary>
        public string UserId { internal get; set; }

        /// <summary>
        /// Gets and sets this reward's Currency.
        /// </summary>
        public string Currency { internal get; set; }
    }
}
