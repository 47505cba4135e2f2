/// <summary>
/// Holds constant section-heading labels for object, child and component references, prefabs,
/// animation and audio.
/// </summary>
public class InspectorText {
	public const string HEAD_OBJ_REF = "Object Reference";

	public const string HEAD_CHILD_REF = "Child Reference";

	public const string HEAD_PF = "Prefabs";

	public const string HEAD_COM_REF = "Component Reference";

	public const string HEAD_ANIM = "Animation";

	public const string HEAD_AUDIO = "Audio";
}
