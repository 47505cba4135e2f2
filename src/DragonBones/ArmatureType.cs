namespace DragonBones
{
    /// <summary>
    /// - The armature type defines the display type of the armature.
    /// </summary>
    /// <version>DragonBones 4.5</version>
    /// <language>en_US</language>
    public enum ArmatureType
    {
        None = -1,
        /// <summary>
        /// - The armature are display bones and slot components.
        /// </summary>
        /// <version>DragonBones 4.5</version>
        /// <language>en_US</language>
        Armature = 0,
        /// <summary>
        /// - The armature is made up of a series of images.
        /// [Appear in the animation panel name of MovieClip]
        /// </summary>
        /// <version>DragonBones 4.5</version>
        /// <language>en_US</language>
        MovieClip = 1,
        Stage = 2,
    }
}
