// Stands in for the DragonBones runtime's data model (DragonBonesData, ArmatureData, AnimationData,
// AnimationFrameData, EventData) and its JSON parser: the skeleton JSON exported by DragonBones.
using System.Collections.Generic;
using System.Text.Json;

namespace DragonBones
{
    /// <summary>One skeleton file: its armatures by name.</summary>
    public class DragonBonesData
    {
        public string name;
        public float frameRate;
        public readonly Dictionary<string, ArmatureData> armatures = new Dictionary<string, ArmatureData>();
        public readonly List<string> armatureNames = new List<string>();

        static readonly Dictionary<string, DragonBonesData> _parsed = new Dictionary<string, DragonBonesData>();

        /// <summary>
        /// Reads the skeleton JSON (each text once): root frameRate, armature[] with name and frameRate, and each
        /// armature's animation[] with name, duration (frames), playTimes and the frame[] event
        /// timeline (each entry's duration in frames and its event / events).
        /// </summary>
        public static DragonBonesData Parse(string json)
        {
            DragonBonesData data;
            if (_parsed.TryGetValue(json, out data)) return data;
            data = new DragonBonesData();
            _parsed[json] = data;
            using (var doc = JsonDocument.Parse(json))
            {
                var root = doc.RootElement;
                data.name = Str(root, "name", "");
                data.frameRate = Num(root, "frameRate", 24);
                JsonElement armatures;
                if (!root.TryGetProperty("armature", out armatures)) return data;
                foreach (var a in armatures.EnumerateArray())
                {
                    // Only names, frame rates, animation lengths, play counts and the frame events
                    // are read from each armature. Bones, slots, skins and display data, which the
                    // runtime's parser builds, are skipped.
                    var armature = new ArmatureData();
                    armature.name = Str(a, "name", "");
                    float rate = Num(a, "frameRate", data.frameRate);
                    JsonElement anims;
                    if (a.TryGetProperty("animation", out anims))
                    {
                        foreach (var an in anims.EnumerateArray())
                        {
                            var anim = ParseAnimation(an, rate);
                            armature.animations[anim.name] = anim;
                        }
                    }
                    data.armatures[armature.name] = armature;
                    data.armatureNames.Add(armature.name);
                }
            }
            return data;
        }

        static AnimationData ParseAnimation(JsonElement an, float frameRate)
        {
            var anim = new AnimationData();
            anim.name = Str(an, "name", "");
            anim.frameRate = Num(an, "frameRate", frameRate);
            anim.frameCount = (int)Num(an, "duration", 1);
            anim.duration = anim.frameCount / anim.frameRate;
            anim.playTimes = (int)Num(an, "playTimes", 1);
            JsonElement frames;
            if (an.TryGetProperty("frame", out frames))
            {
                int position = 0;
                foreach (var f in frames.EnumerateArray())
                {
                    var frame = new AnimationFrameData();
                    int length = (int)Num(f, "duration", 1);
                    frame.position = position / anim.frameRate;
                    frame.duration = length / anim.frameRate;
                    JsonElement ev;
                    if (f.TryGetProperty("event", out ev) && ev.ValueKind == JsonValueKind.String)
                        frame.events.Add(new EventData { name = ev.GetString() });
                    if (f.TryGetProperty("events", out ev) && ev.ValueKind == JsonValueKind.Array)
                        foreach (var e in ev.EnumerateArray())
                            frame.events.Add(new EventData { name = Str(e, "name", "") });
                    anim.frames.Add(frame);
                    position += length;
                }
            }
            return anim;
        }

        static string Str(JsonElement e, string key, string fallback)
        {
            JsonElement v;
            return e.TryGetProperty(key, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : fallback;
        }

        static float Num(JsonElement e, string key, float fallback)
        {
            JsonElement v;
            return e.TryGetProperty(key, out v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : fallback;
        }
    }

    public class ArmatureData
    {
        public string name;
        public readonly Dictionary<string, AnimationData> animations = new Dictionary<string, AnimationData>();
    }

    public class AnimationData
    {
        public string name;
        public float frameRate;
        public int frameCount;
        /// <summary>Length in seconds.</summary>
        public float duration;
        /// <summary>Times played by default; 0 loops forever.</summary>
        public int playTimes;
        /// <summary>The event timeline, in order.</summary>
        public readonly List<AnimationFrameData> frames = new List<AnimationFrameData>();
    }

    public class AnimationFrameData
    {
        /// <summary>Start and length of the frame, in seconds.</summary>
        public float position;
        public float duration;
        public readonly List<EventData> events = new List<EventData>();
    }

    public class EventData
    {
        public string name;
    }
}
