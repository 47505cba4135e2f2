// Stands in for the DragonBones runtime's Armature (with ColorTransform, EventObject and the
// listener delegate): the built skeleton behind an armature component, with its animation and facing.
namespace DragonBones
{
    public delegate void ListenerDelegate<T>(string type, T eventObject);

    public class Armature
    {
        public readonly string name;
        public readonly ArmatureData armatureData;
        public readonly Animation animation;
        /// <summary>Mirrors the armature horizontally; state only, nothing is drawn.</summary>
        public bool flipX;
        internal readonly UnityArmatureComponent proxy;

        internal Armature(ArmatureData data, UnityArmatureComponent proxy)
        {
            name = data.name;
            armatureData = data;
            this.proxy = proxy;
            animation = new Animation(this);
        }
    }

    public class ColorTransform
    {
        public float alphaMultiplier = 1;

        public void CopyFrom(ColorTransform value)
        {
            alphaMultiplier = value.alphaMultiplier;
        }
    }

    public class EventObject
    {
        public const string FRAME_EVENT = "frameEvent";

        /// <summary>The frame event's name.</summary>
        public string name;
    }
}
