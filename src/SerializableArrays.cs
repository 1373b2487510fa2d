/*
 * Wrappers that let values Unity cannot serialize directly be stored. SerializableDateTime keeps a
 * DateTime as its ToBinary long through Unity's serialization callbacks. The int and bool array
 * classes wrap lists that grow whenever an index past the end is read or written, filling the new
 * slots with a default value.
 */
using UnityEngine;
using System.Collections.Generic;

public class SerializableArrays {

}

[System.Serializable]
public class SerializableDateTime : ISerializationCallbackReceiver {
    [SerializeField]
    long dateTimeLong;

    /// <summary>
    /// Unity does not serialize this field. It is rebuilt from dateTimeLong after loading, and
    /// until then it holds DateTime.MinValue.
    /// </summary>
    System.DateTime dateTime = new System.DateTime();

    public SerializableDateTime() {
        this.dateTime = new System.DateTime();
    }

    public SerializableDateTime( System.DateTime dt ) {
        this.dateTime = dt;
    }

    public void OnBeforeSerialize() {
        // The long is refreshed right before each write, so Set(DateTime) and the constructors
        // need not update it. ToBinary also keeps the DateTimeKind.
        this.dateTimeLong = this.dateTime.ToBinary();
    }

    public void OnAfterDeserialize() {
        this.dateTime = System.DateTime.FromBinary( this.dateTimeLong );
    }

    public static implicit operator System.DateTime( SerializableDateTime sdt ) {
        // Converting a null reference throws a NullReferenceException.
        return sdt.dateTime;
    }

    public static implicit operator SerializableDateTime( System.DateTime dt ) {
        return new SerializableDateTime( dt );
    }

    /// <summary>
    /// This overload updates both fields, while Set(DateTime) updates only the DateTime and leaves
    /// the long to the next serialization.
    /// </summary>
    public void Set( long binaryData ) {
        this.dateTimeLong = binaryData;
        this.dateTime = System.DateTime.FromBinary( binaryData );
    }

    public void Set( System.DateTime dt ) {
        this.dateTime = dt;
    }

    public System.DateTime Get() {
        return this.dateTime;
    }
}

[System.Serializable]
public class SerializableIntArray {
    /// <summary>
    /// The value used to fill every slot added when the list grows.
    /// </summary>
    [SerializeField] public int def;
    [SerializeField] public List<int> list = new List<int>();

    public SerializableIntArray() {

    }

    public SerializableIntArray( int _default ) {
        this.def = _default;
    }

    public int Count {
        get {
            return this.list.Count;
        }
    }

    public int Length {
        get {
            return this.list.Count;
        }
    }

    /// <summary>
    /// Reading or writing past the end grows the list to index + 1 entries. Example: with Count 2
    /// and def 7, reading [4] adds three 7s and returns 7. A negative index skips the growth and
    /// throws in the list indexer.
    /// </summary>
    public int this[int index] {
        get {
            if ( index >= this.list.Count ) {
                this.ResizeList( index );
            }

            return this.list[index];
        }
        set {
            if ( index >= this.list.Count ) {
                this.ResizeList( index );
            }

            this.list[index] = value;
        }
    }

    /// <summary>
    /// numToAdd is the gap up to newIndex plus one. It is below 1 only when newIndex is already
    /// inside the list, which the indexers never pass.
    /// </summary>
    void ResizeList( int newIndex ) {
        int numToAdd = newIndex - this.list.Count + 1;
        if ( numToAdd < 1 ) {
            Debug.LogError( "ResizeList trying to add strange amount " + numToAdd );
            return;
        }
        for ( int i = 0; i < numToAdd; i++ ) {
            this.list.Add( this.def );
        }
    }
}

[System.Serializable]
public class SerializableBoolArray {
    [SerializeField] public bool def;
    [SerializeField] public List<bool> list = new List<bool>();

    public SerializableBoolArray() {

    }

    public SerializableBoolArray( bool _default ) {
        this.def = _default;
    }

    public int Count {
        get {
            return this.list.Count;
        }
    }

    public int Length {
        get {
            return this.list.Count;
        }
    }

    /// <summary>
    /// Grows by the same rule as SerializableIntArray. For example, an empty list with def true
    /// becomes [true, true, false] after writing [2] = false.
    /// </summary>
    public bool this[int index] {
        get {
            if ( index >= this.list.Count ) {
                this.ResizeList( index );
            }

            return this.list[index];
        }
        set {
            if ( index >= this.list.Count ) {
                this.ResizeList( index );
            }

            this.list[index] = value;
        }
    }

    void ResizeList( int newIndex ) {
        int numToAdd = newIndex - this.list.Count + 1;
        if ( numToAdd < 1 ) {
            Debug.LogError( "ResizeList trying to add strange amount " + numToAdd );
            return;
        }
        for ( int i = 0; i < numToAdd; i++ ) {
            this.list.Add( this.def );
        }
    }
}
