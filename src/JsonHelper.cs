/*
 * Lets Unity's JsonUtility read and write lists by wrapping each list in an object whose single
 * field is Items, because JsonUtility cannot handle a bare list at the top level.
 */
using System.Collections.Generic;
using UnityEngine;

public static class JsonHelper
{
  /// <summary>
  /// The JSON must be an object holding an Items array, such as {"Items":[1,2]}.
  /// </summary>
  public static List<T> FromJson<T>(string json)
  {
    Wrapper<T> wrapper = UnityEngine.JsonUtility.FromJson<Wrapper<T>>(json);
    return wrapper.Items;
  }

  public static string ToJson<T>(List<T> array)
  {
    Wrapper<T> wrapper = new Wrapper<T>();
    wrapper.Items = array;
    return UnityEngine.JsonUtility.ToJson(wrapper);
  }

  public static string ToJson<T>(List<T> array, bool prettyPrint)
  {
    Wrapper<T> wrapper = new Wrapper<T>();
    wrapper.Items = array;
    return UnityEngine.JsonUtility.ToJson(wrapper, prettyPrint);
  }

  [System.Serializable]
  private class Wrapper<T>
  {
    public List<T> Items;
  }
}
