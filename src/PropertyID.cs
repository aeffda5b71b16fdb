/*
 * Maps every name of enum T to a shader property ID, stored in the order that Enum.GetNames
 * returns.
 */
using UnityEngine;

public class PropertyID<T> {
  int[] _id;

  public PropertyID () {
    var type = typeof(T);
    if (type.IsEnum == false) {
      throw new System.ArgumentException ("Not enum type");
    }
    var names = System.Enum.GetNames (type);
    _id = new int[names.Length];
    for (int i = 0; i < names.Length; i++) {
      _id [i] = Shader.PropertyToID (names [i]);
    }
  }

  /// <summary>
  /// idx is a position in that order, not the enum's value.
  /// </summary>
  public int this [int idx] {
    get { return _id [idx]; }
    set { _id [idx] = value; }
  }
}
