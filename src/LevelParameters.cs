/*
 * Holds per-level footstep clips and hero shadow strengths and colours for past and future; clip
 * references are cleared on destroy.
 */
using UnityEngine;

public class LevelParameters : MonoBehaviour
{
  public AudioClip footstepPast;
  public AudioClip footstepFuture;
  public float heroShadowFuture;
  public Color heroShadowPastColor = Color.white;
  public Color heroShadowFutureColor = Color.white;
  public float heroShadowPast = 0.5f;

  public void OnDestroy()
  {
    footstepPast = null;
    footstepFuture = null;
  }
}
