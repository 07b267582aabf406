/*
 * Holds one serialized prefab reference set in the inspector and has no behaviour.
 */
using UnityEngine;

public class DolbyController : MonoBehaviour
{
  [SerializeField]
  Transform statusTextMeshPrefab;
}
