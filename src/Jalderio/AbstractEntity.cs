/*
 * Generic serializable base giving data entries a typed id field.
 */
namespace Jalderio {
[System.Serializable]
public abstract class AbstractEntity<T> {

    public T    id;

    protected AbstractEntity() {}

    public T GetID() {
        return this.id;
    }
}

}
