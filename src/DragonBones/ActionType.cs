namespace DragonBones
{
    /// <summary>
    /// - Frame event action type.
    /// </summary>
    /// <version>DragonBones 4.5</version>
    /// <language>en_US</language>
    public enum ActionType
    {
        /// <summary>
        /// - For custom event.
        /// </summary>
        /// <version>DragonBones 4.5</version>
        /// <language>en_US</language>
        None = -1,
        /// <summary>
        /// - Animation start.
        /// </summary>
        /// <version>DragonBones 4.5</version>
        /// <language>en_US</language>
        Play = 0,
    }
}
