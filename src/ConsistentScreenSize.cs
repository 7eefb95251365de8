/*
 * Empty MonoBehaviour with no members, so it defines no behaviour itself.
 */
using UnityEngine;

public class ConsistentScreenSize : MonoBehaviour {
}
