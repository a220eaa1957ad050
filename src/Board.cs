/*
 * An empty behaviour: no fields or methods beyond MonoBehaviour's.
 */
using UnityEngine;

public class Board : MonoBehaviour
{
}
