/*
 * Empty MonoBehaviour base shared by the list challenge elements; it adds no behaviour.
 */
using UnityEngine;

public class rcChallengeElementBase : MonoBehaviour
{
}
