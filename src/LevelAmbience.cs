/*
 * Holds a level's past and future ambience clips, released on destroy.
 */
using UnityEngine;

public class LevelAmbience : MonoBehaviour
{
  public AudioClip ambienceFuture;
  public AudioClip ambiencePast;

  public void OnDestroy()
  {
    ambienceFuture = null;
    ambiencePast = null;
  }
}
