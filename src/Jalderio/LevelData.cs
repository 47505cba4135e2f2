/*
 * Serializable per-level progress (unlock, completion, keys) and static level info with localized
 * names. Keys use two fields: currentKeysMask is a bit set of which key indexes are held, while
 * pickedKeysMask is used as a running count capped at the level's bossKeyCount.
 */
namespace Jalderio {
[System.Serializable]
public class LevelData {

    public string   id;
    public bool     unlock;
    public int      complete;
    public float    completeTime;

    public int      pickedKeysMask;
    public int      currentKeysMask;

    public bool IsComplete() {
        return this.complete > 0;
    }

    public bool IsKeyPicked(int index) {
        return (this.currentKeysMask & (1 << index)) != 0;
    }

    /// <summary>
    /// The bit is set every time; the count grows by one per call until it equals bossKeyCount,
    /// even for an index already held.
    /// </summary>
    public void PickKey(int index, LevelInfo levelInfo) {
        this.currentKeysMask    |= (1 << index);
        if(this.pickedKeysMask < levelInfo.bossKeyCount) {
            this.pickedKeysMask++;
        }
    }

    public void UnPickKey(int index) {
        if(this.IsKeyPicked(index)) {
            this.pickedKeysMask--;
        }
        this.currentKeysMask    &= ~(1 << index);
    }

    public int PickedKeyCount {
        get {
            
            if(this.pickedKeysMask == 0) {
                return 0;
            }

            return this.pickedKeysMask;
        }
    }
}

[System.Serializable]
public class LevelInfo : LocalizableEntity<string, LevelInfoTxt> {

    public int worldIndex;
    public int index;
    public bool isChallenge;
    public int       bossKeyCount;

    public bool isBoss;
    public int levelCount;
    public bool isReward;
}

[System.Serializable]
public class LevelInfoTxt : AbstractEntity<string> {

    public string name;
}

}
