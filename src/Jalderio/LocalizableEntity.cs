/*
 * Links a data entry to a localization entry sharing its id type; the link is not serialized and
 * is set through SetLocalization.
 */
using System;

namespace Jalderio {
[System.Serializable]
public abstract class LocalizableEntity<T, L> : AbstractEntity<T> where L:AbstractEntity<T> {

    [NonSerialized] public L    localization;

    protected LocalizableEntity() {}

    public void SetLocalization(L l) {
        this.localization   = l;
    }

    public L GetLocalization() {
        return this.localization;
    }
}
}
