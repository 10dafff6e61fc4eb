/*
 * Declares a MonoBehaviour with no fields or methods, so adding it to an object changes nothing.
 */
using UnityEngine;

public class ResetIAP : MonoBehaviour
{
}
