/*
 * Serializable text entries tied to a scene, an order and an image name, whose localized record
 * holds the text itself.
 */
namespace Jalderio {
[System.Serializable]
public class TextContentData : LocalizableEntity<int, TextContentDataTxt>
{
        
    public enum Type{
        StoryLine,
        GameTips,

    }

    public string scene;
    public int order;


    public string imageName;
}

[System.Serializable]
public class TextContentDataTxt : AbstractEntity<int>
{
    public string text;
}
}
