/*
 * Holds a static build-time string that starts out empty.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BuildDate : MonoBehaviour
{

  public static string buildTime = string.Empty;
}
