/*
 * Serializable skill data with an image name, paired with localized name, content and unlock
 * condition text.
 */
namespace Jalderio{
[System.Serializable]
public class PlayerSkillInfo : LocalizableEntity<int, PlayerSkillInfoTxt>
{

    public string imagename;

}

[System.Serializable]
public class PlayerSkillInfoTxt : AbstractEntity<int>
{

    public string name;
    public string content;
    public string unlockcondition;

}
}
